/*
 * Runs the main menu's cloud panel through two services added in Start. Button handlers send
 * requests to CloudAccount or SurveyService, and the answers come back through the callback
 * methods at the bottom, which update the windows and send follow-up requests. A successful login
 * stores the email and the next token, refreshes open surveys and fetches credits. The survey list
 * is built by checking each open id for participation and then fetching each allowed survey. No
 * handler works before Start, because both services are null until then.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LanriTo;

//the main menu's cloud panel: the cloud account (login, cloud save of the Saves folder, credits) and the surveys that earn credits
public class CloudManager : MonoBehaviour, CloudAccount.CloudCallback, SurveyService.SurveyCallback {

    public static CloudManager instance;

    /// <summary>
    /// Passed as they are to both services' setApp in Start.
    /// </summary>
    public string publicKey;
    public string secretKey;

    //side panel: the account page and the surveys page
    public GameObject accountPage;
    public GameObject surveysPage;
    public Image accountPageButton;
    public Image surveysPageButton;
    public Color sidePanelDefaultColor;
    public Color sidePanelSelectedColor;

    //account page
    public GameObject loginWindow;
    public GameObject loggedInWindow;
    public InputField emailInput;
    public InputField passwordInput;
    public Text creditsText;
    public GameObject messageWindow;
    public Text messageText;

    //surveys page: the list of open surveys and the window of the survey taken
    public Transform surveyListHolder;
    public GameObject surveyItemPrefab;
    public GameObject surveyWindow;
    public Transform surveyContent;
    public GameObject questionPrefab;
    public GameObject choiceHolderPrefab;
    public GameObject choicePrefab;
    public GameObject freeTextPrefab;
    public Color choiceDefaultColor;
    public Color choiceSelectedColor;

    /// <summary>
    /// This is the survey list item removed once the answers are sent.
    /// </summary>
    public GameObject currentSelectedSurveyUIItem;

    private CloudAccount cloud;
    private SurveyService surveys;
    private SurveyService.Survey currentSurvey;
    /// <summary>
    /// The callbacks don't carry the email, so it is stored when a request is sent and read back in
    /// onRegisterReceived and onLoginReceived.
    /// </summary>
    private string email;
    /// <summary>
    /// Only onLoginReceived changes this value.
    /// </summary>
    private bool isLoggedIn;

    /// <summary>
    /// Upload and download use the same slot, so they refer to the same cloud file.
    /// </summary>
    private const int saveSlot = 1;

    void Awake() {
        instance = this;
    }

    void Start() {
        cloud = gameObject.AddComponent<CloudAccount>();
        cloud.setApp(publicKey, secretKey, this);
        surveys = gameObject.AddComponent<SurveyService>();
        surveys.setApp(publicKey, secretKey);
        surveys.setSurveyServiceCallback(this);
    }

    /// <summary>
    /// The file holds "email,token", written after every successful login.
    /// </summary>
    private string credsPath {
        get { return Application.persistentDataPath + "/creds.bin"; }
    }

    //called when the panel opens: the account page, logged in with the saved token if there is one
    public void SetStartSettings() {
        accountPage.SetActive(true);
        surveysPage.SetActive(false);
        loginWindow.SetActive(!isLoggedIn);
        loggedInWindow.SetActive(isLoggedIn);
        if (!isLoggedIn) {
            string tokenInfo = Utils.getStringFromFile(credsPath, SystemInfo.deviceUniqueIdentifier);
            if (tokenInfo != null) {
                string[] tokens = tokenInfo.Split(',');
                email = tokens[0];
                emailInput.text = email;
                // The result comes back to onLoginReceived with usedToken true. A failed token
                // login shows no message there.
                cloud.loginToken(email, tokens[1]);
            }
        }
    }

    public void DeactivateAllMessages() {
        messageWindow.SetActive(false);
        surveyWindow.SetActive(false);
    }

    /// <summary>
    /// The button colours follow whichever page is active, so this must be called after the pages
    /// are switched.
    /// </summary>
    public void SetSidePanelButtonColors() {
        accountPageButton.color = accountPage.activeSelf ? sidePanelSelectedColor : sidePanelDefaultColor;
        surveysPageButton.color = surveysPage.activeSelf ? sidePanelSelectedColor : sidePanelDefaultColor;
    }

    public void OnClickAccountPage() {
        accountPage.SetActive(true);
        surveysPage.SetActive(false);
        SetSidePanelButtonColors();
    }

    public void OnClickSurveysPage() {
        accountPage.SetActive(false);
        surveysPage.SetActive(true);
        SetSidePanelButtonColors();
    }

    private void ShowMessage(string text) {
        messageWindow.SetActive(true);
        messageText.text = text;
    }

    public void OnClickLogin() {
        // Stored before the request so the login callback can save it with the token.
        email = emailInput.text;
        cloud.login(email, passwordInput.text);
    }

    public void OnClickRegister() {
        email = emailInput.text;
        // If registration succeeds, onRegisterReceived logs in with the returned token under this
        // email.
        cloud.register(email, passwordInput.text);
    }

    public void OnClickForgotPassword() {
        cloud.forgotPassword(emailInput.text);
    }

    public void OnClickAllowSpam(bool allow) {
        cloud.setAllowSpam(allow);
    }

    //the Saves folder goes up as one file (SaveMaster's saves.gz)
    public void OnClickUploadSaves() {
        // The folder is compressed first, so the archive uploaded matches the saves on disk right
        // now.
        SaveMaster.instance.CompressSavesDirectory();
        cloud.uploadFile(saveSlot, SaveMaster.savesDirectoryPath + "/saves.gz");
    }

    public void OnClickDownloadSaves() {
        // The download overwrites the same archive path. It is unpacked in onDownloadReceived.
        cloud.downloadFile(saveSlot, SaveMaster.savesDirectoryPath + "/saves.gz");
    }

    public void OnClickSendSurvey() {
        surveys.sendAnswers(currentSurvey);
        // The window closes at once. The list item is removed only when onSurveyAnswersSent
        // confirms the send.
        surveyWindow.SetActive(false);
    }

    //a survey's questions: a text each, then its choices under one holder, or a free-text field
    public void BuildSurvey(SurveyService.Survey survey) {
        currentSurvey = survey;
        // Clears the rows left from the previous survey before the new ones are added.
        for (int i = surveyContent.childCount - 1; i >= 0; i--) {
            Destroy(surveyContent.GetChild(i).gameObject);
        }
        foreach (SurveyService.Question q in survey.questions) {
            GameObject question = Instantiate(questionPrefab, surveyContent);
            question.GetComponentInChildren<Text>().text = q.question;
            // A choice question gets its text row and then a holder with one object per choice.
            // Any other question gets one free-text object whose Choice is null.
            if (q.type == SurveyService.QuestionType.Choice) {
                GameObject holder = Instantiate(choiceHolderPrefab, surveyContent);
                foreach (SurveyService.Choice c in q.choices) {
                    GameObject choice = Instantiate(choicePrefab, holder.transform);
                    choice.GetComponentInChildren<Text>().text = c.text;
                    choice.GetComponent<Image>().color = choiceDefaultColor;
                    SetChoiceObject(choice, survey, q, c);
                }
            } else {
                SetChoiceObject(Instantiate(freeTextPrefab, surveyContent), survey, q, null);
            }
        }
        surveyWindow.SetActive(true);
    }

    private void SetChoiceObject(GameObject go, SurveyService.Survey survey, SurveyService.Question q, SurveyService.Choice c) {
        // Every choice and free-text prefab must carry a ChoiceObject on its root.
        ChoiceObject choiceObject = go.GetComponent<ChoiceObject>();
        choiceObject.surveyObject = survey;
        choiceObject.q = q;
        choiceObject.c = c;
    }

    //marks the chosen one among a question's choices
    public void OnClickFeedbackChoice(GameObject choiceHolder, int index) {
        for (int i = 0; i < choiceHolder.transform.childCount; i++) {
            choiceHolder.transform.GetChild(i).GetComponent<Image>().color = i == index ? choiceSelectedColor : choiceDefaultColor;
        }
    }

    //CloudCallback implementation

    public void onRegisterReceived(bool success, bool existsAlready, bool networkError, string nextToken) {
        if (success) {
            // The account is logged in straight away with the token returned by registering.
            cloud.loginToken(email, nextToken);
        } else {
            ShowMessage(existsAlready ? "This account exists already" : "Registering failed");
        }
    }

    public void onLoginReceived(bool success, bool usedToken, bool networkError, string nextToken) {
        // A failure also clears isLoggedIn and brings the login window back.
        isLoggedIn = success;
        loginWindow.SetActive(!success);
        loggedInWindow.SetActive(success);
        if (success) {
            // The new token replaces the saved one on every login, and SetStartSettings reads it
            // back with the same device identifier.
            Utils.saveToFile(email + "," + nextToken, credsPath, SystemInfo.deviceUniqueIdentifier);
            surveys.myId = email;
            surveys.refreshOpenSurveys();
            cloud.getCredits();
        } else if (!usedToken) {
            ShowMessage(networkError ? "No connection to the cloud" : "Wrong email or password");
        }
    }

    public void onSetSpamReceived(bool success) {
    }

    public void onForgotPasswordReceived(string response) {
        ShowMessage(response);
    }

    public void onCloudCreditsReceived(bool success, long credits) {
        if (success) {
            creditsText.text = credits.ToString();
        }
    }

    public void onUploadReceived(bool success, int slot) {
        ShowMessage(success ? "Saves uploaded" : "Upload failed");
        if (success && GameStats.instance != null) {
            // The reward flag is written to disk straight away, so it survives leaving the menu.
            GameStats.instance.unlockCloudSaveReward = true;
            GameStats.instance.SaveDataToDisk();
        }
    }

    public void onDownloadReceived(bool success, int slot) {
        // The archive is unpacked only after a successful download. If either step fails,
        // "Download failed" is shown.
        ShowMessage(success && SaveMaster.instance.DeCompressSavesDirectory() ? "Saves downloaded" : "Download failed");
    }

    public void onListSlotsReceived(bool success, List<CloudAccount.Slot> slots) {
    }

    //SurveyCallback implementation

    public void onOpenListReceived(List<long> openSurveyIds) {
        foreach (long id in openSurveyIds) {
            // Each open id starts a participation check, and each allowed survey then arrives
            // through onCanParticipateReceived and onSurveyReceived.
            surveys.getCanParticipate(id);
        }
    }

    public void onCanParticipateReceived(long surveyId, bool canParticipate) {
        if (canParticipate) {
            surveys.getSurvey(surveyId);
        }
    }

    public void onSurveyReceived(SurveyService.Survey survey) {
        // One list item is added for each survey received, labelled with its id and credit reward.
        GameObject item = Instantiate(surveyItemPrefab, surveyListHolder);
        item.GetComponent<SurveyItem>().survey = survey;
        item.GetComponentInChildren<Text>().text = "Survey " + survey.surveyId + ": " + survey.credits + " credits";
    }

    public void onSurveyAnswersSent(long surveyId) {
        Destroy(currentSelectedSurveyUIItem);
        ShowMessage("Thank you!");
        // Credits are fetched again, since a finished survey earns credits.
        cloud.getCredits();
    }
}
