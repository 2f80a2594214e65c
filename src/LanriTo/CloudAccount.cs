/*
 * Drives a cloud save account through a backend service: register, log in by password or token,
 * set an opt-in flag, request a forgotten password, read a credit balance, list slots, and upload
 * or download a save file for a numbered slot. Only one BackendRequest is held in req at a time,
 * and public calls either return when it is busy or start a coroutine that waits for it to clear.
 * Short requests are finished by Update, which passes the comma-separated reply to a parse method
 * and then to the CloudCallback. Upload and download coroutines read their own replies. Calls that
 * need a session send nextToken, and each successful reply supplies the next one.
 */
using UnityEngine;
using static LanriTo.Backend;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
namespace LanriTo
{
    /// cloudAccount
    public class CloudAccount : MonoBehaviour
    {
        /// <summary>
        /// Kind of request held in req. Update uses it to pick the parser, and Upload and Download
        /// mark requests whose replies their coroutines read themselves.
        /// </summary>
        public enum ReqType
        {
            Register,
            Login,
            LoginToken,
            Upload,
            Download,
            RefreshToken,
            SetSpam,
            ForgotPassword,
            GetCredits,
            ListSlots
        }
        /// <summary>
        /// One entry of a slot listing, filled by parseListSlots from a colon-separated reply
        /// field. slot is the number that follows the four-character prefix of slotName.
        /// </summary>
        public class Slot
        {
            public string slotName;
            public string fileName;
            public string md5;
            public int slot;
            public long size;
            public long timeStamp;

        }
        /// <summary>
        /// Receives each outcome from Update or from a coroutine. networkError is true when the
        /// BackendRequest did not report success. The nextToken given with register and login
        /// results is a separate value from the reply, not the session token this class stores.
        /// </summary>
        public interface CloudCallback
        {
            void onRegisterReceived(bool success, bool existsAlready, bool networkError, string nextToken);
            void onLoginReceived(bool success,bool usedToken, bool networkError, string nextToken);
            void onSetSpamReceived(bool success);
            void onForgotPasswordReceived(string response);
            void onCloudCreditsReceived(bool success, long credits);
            void onUploadReceived(bool success, int slot);
            void onDownloadReceived(bool success, int slot);
            void onListSlotsReceived(bool success, List<Slot> slots);
        }

        /// <summary>
        /// Public and secret keys sent with every request, so setApp must run before any request is
        /// started.
        /// </summary>
        private string pkey;
        private string secret;
        /// <summary>
        /// The one request in flight, or null when idle. Every starter checks or waits on it, and
        /// whoever reads the reply sets it back to null.
        /// </summary>
        private BackendRequest req;
        private bool parsed;

        //login/registration info
        private string email;
        /// <summary>
        /// Session token sent as nt on account calls. Each successful reply replaces it with the
        /// value at index 1.
        /// </summary>
        private string nextToken;
        private bool allowSpam;

        /// <summary>
        /// Milliseconds when nextToken was last replaced or a login was answered; isOldToken
        /// measures the token's age from it.
        /// </summary>
        private long timeStamp;

        //caller callback
        private CloudCallback callback;
        private ReqType reqType;
        
        public void setApp(string publicKey, string secretKey, CloudCallback callback)
        {
            pkey = publicKey;
            secret = secretKey;
            this.callback = callback;
        }
        public bool isAllowSpam
        {
            get
            {
                return allowSpam;
            }
        }
        /// <summary>
        /// Polls the shared request each frame. req is cleared before dispatch so that a callback
        /// can start its next request straight away.
        /// </summary>
        private void Update()
        {
            if (req != null)
            {
                // Upload and download coroutines read these replies and clear req themselves, so
                // Update must not consume them here.
                if(reqType == ReqType.Upload || reqType == ReqType.Download)
                {
                    return;
                }
                if (req.isDone)
                {
                    string response = req.getResponse;
                    bool networkError = !req.isSuccess;
                    req = null;
                    switch (reqType)
                    {
                        case ReqType.Register:
                            parseRegister(response, networkError);
                            break;
                        case ReqType.Login:
                        case ReqType.LoginToken:
                            parseLogin(response, networkError);
                            break;
                        case ReqType.RefreshToken:
                            parseRefreshToken(response);
                            break;
                        case ReqType.SetSpam:
                            parseSetSpam(response);
                            break;
                        case ReqType.ForgotPassword:
                            callback.onForgotPasswordReceived(response);
                            break;
                        case ReqType.GetCredits:
                            parseGetCredits(response);
                            break;
                        case ReqType.ListSlots:
                            parseListSlots(response);
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// The reply is ok, then the next token, then one field per slot. Each field loses one
        /// character at both ends and is split on colons into name, file name, size, time stamp and
        /// MD5. A name of slot3 gives slot 3 via Substring(4), the same prefix that uploads add.
        /// With no slot fields the list is empty but success is still true.
        /// </summary>
        private void parseListSlots(string response)
        {
            if (response.StartsWith("ok"))
            {
                timeStamp = Utils.CurrentTimeMillis();
                string[] splits = response.Split(new char[] { ',' });
                nextToken = splits[1];

                List<Slot> cSlots = new List<Slot>();
                for (int i = 2; i < splits.Length; i++)
                {
                    string[] vals = splits[i].Substring(1, splits[i].Length - 2).Split(new char[] { ':' });
                    Slot s = new Slot();
                    s.slotName = vals[0];
                    s.slot = int.Parse(vals[0].Substring(4));
                    s.fileName = vals[1];
                    s.size = long.Parse(vals[2]);
                    s.timeStamp = long.Parse(vals[3]);
                    s.md5 = vals[4];
                    cSlots.Add(s);
                }
                callback.onListSlotsReceived(true, cSlots);
            }
            else
            {
                callback.onListSlotsReceived(false, null);
            }
        }
        /// <summary>
        /// The reply is ok, the next token and the credit count. Any other reply reports failure
        /// with zero credits.
        /// </summary>
        private void parseGetCredits(string response)
        {
            if (response.StartsWith("ok"))
            {
                timeStamp = Utils.CurrentTimeMillis();
                string[] splits = response.Split(new char[] { ',' });
                nextToken = splits[1];
                long credits = long.Parse(splits[2]);
                callback.onCloudCreditsReceived(true, credits);
            }
            else
            {
                callback.onCloudCreditsReceived(false, 0);
            }
        }
        /// <summary>
        /// The flag is taken from index 2 of the reply, so isAllowSpam follows the server rather
        /// than the value that was requested.
        /// </summary>
        private void parseSetSpam(string response)
        {
            if (response.StartsWith("ok"))
            {
                timeStamp = Utils.CurrentTimeMillis();
                string[] splits = response.Split(new char[] { ',' });
                nextToken = splits[1];
                allowSpam = bool.Parse(splits[2]);
                callback.onSetSpamReceived(true);
            }
            else
            {
                callback.onSetSpamReceived(false);
            }
        }
        /// <summary>
        /// Only the ok and e2215 prefixes are told apart. Other replies, network failures included,
        /// give success and existsAlready both false. The token here is a local and is not stored,
        /// and email is not recorded, so a login is still needed before any token-based call.
        /// </summary>
        private void parseRegister(string response, bool networkError)
        {
            bool success = false;
            bool existsAlready = false;
            string nextToken = null;
            if(response.StartsWith("ok"))
            {
                success = true;
                string[] splits = response.Split(new char[] { ',' });
                nextToken = splits[1];
            }
            else if(response.StartsWith("e2215"))
            {
                existsAlready = true;
            }
            callback.onRegisterReceived(success, existsAlready, networkError, nextToken);
        }
        /// <summary>
        /// timeStamp is set before the reply is checked, so even a failed login restarts the
        /// 55-minute age. On ok, index 1 becomes the session token, index 2 the opt-in flag, and
        /// index 3 the token handed to the caller.
        /// </summary>
        private void parseLogin(string response, bool networkError)
        {
            bool success = false;
            bool usedToken = reqType == ReqType.LoginToken;
            string nextToken = null;
            timeStamp = Utils.CurrentTimeMillis();
            if (response.StartsWith("ok"))
            {
                success = true;
                string[] splits = response.Split(new char[] { ',' });
                this.nextToken = splits[1];
                allowSpam = bool.Parse(splits[2]);
                nextToken = splits[3];
            }
            callback.onLoginReceived(success, usedToken, networkError, nextToken);
        }
        /// <summary>
        /// A failed refresh leaves nextToken and timeStamp unchanged and makes no callback, so the
        /// waiting coroutine then sends the old token.
        /// </summary>
        private void parseRefreshToken(string response)
        {
            if (response.StartsWith("ok"))
            {
                timeStamp = Utils.CurrentTimeMillis();
                string[] splits = response.Split(new char[] { ',' });
                nextToken = splits[1];
            }
        }
        /// <summary>
        /// Needs a prior login for email and nextToken. Update handles the reply and clears req,
        /// which is why the calling coroutines wait for req to become null before they send their
        /// own request.
        /// </summary>
        private void refreshToken()
        {
            if(nextToken == null)
            {
                Debug.LogError("Cloud: nextToken null");
                return;
            }
            if(req != null) 
            {
                Debug.LogError("Cloud: req not null, type:"+reqType);
                return;
            }
            reqType = ReqType.RefreshToken;
            req = new BackendRequest();
            Request r = req.begin("service/refreshCloudAccount", "email=" + Uri.EscapeDataString(email) + "&nt=" + nextToken, pkey, secret);
            StartCoroutine(r.execute()); 
        }
        /// <summary>
        /// The age limit is 55*60*1000 = 3,300,000 ms. Before any login timeStamp is zero, so the
        /// difference is the whole clock value and the token counts as old.
        /// </summary>
        private bool isOldToken()
        {
            long diff = Utils.CurrentTimeMillis() - timeStamp;
            if(diff >= 55*60*1000)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns silently when a request is pending, and then no callback is ever made for this
        /// call. v=2 is sent with every registration.
        /// </summary>
        public void register(string email, string password)
        {
            if (req != null)
            {
                return;
            }
            reqType = ReqType.Register;
            req = new BackendRequest();
            Request r = req.begin("service/registerCloudAccount", "email=" + Uri.EscapeDataString(email)+"&p="+Uri.EscapeDataString(password)+"&v=2", pkey, secret);
            StartCoroutine(r.execute());
        }
        /// <summary>
        /// Also returns without a callback when password is null. email is kept for all later
        /// session calls.
        /// </summary>
        public void login(string email, string password)
        {
            if (req != null)
            {
                return ;
            }
            if(password == null)
            {
                return;
            }
            this.email = email;
            reqType = ReqType.Login;
            req = new BackendRequest();
            Request r = req.begin("service/loginV2CloudAccount", "email=" + Uri.EscapeDataString(email)+"&p="+Uri.EscapeDataString(password), pkey, secret);
            StartCoroutine(r.execute());
        }
        /// <summary>
        /// Sends a token from an earlier login in place of the password. The reply goes through
        /// parseLogin, which reports usedToken as true.
        /// </summary>
        public void loginToken(string email, string token)
        {
            if (req != null)
            {
                return;
            }
            if (token == null)
            {
                return;
            }
            this.email = email;
            reqType = ReqType.LoginToken;
            req = new BackendRequest();
            Request r = req.begin("service/loginTokenCloudAccount", "email=" + Uri.EscapeDataString(email)+"&lt="+token, pkey, secret);
            StartCoroutine(r.execute());
        }
        /// <summary>
        /// Pattern shared by the session coroutines. Refresh when the token is 55 minutes old, then
        /// wait in 0.1 s steps until req is free, which also lets the refresh finish, then send
        /// with the current nextToken. Real-time waits keep polling even when Time.timeScale is
        /// zero.
        /// </summary>
        IEnumerator startAllowSpamCo(bool allow)
        {
            if (isOldToken())
            {
                refreshToken();
            }
            while (req != null)
            {
                yield return new WaitForSecondsRealtime(0.1f);
            }
            reqType = ReqType.SetSpam;
            req = new BackendRequest();
            Request r = req.begin("service/setCloudAccount", "email=" + Uri.EscapeDataString(email) + "&nt=" + nextToken + "&spam=" +allow, pkey, secret);
            StartCoroutine(r.execute());
        }
        /// <summary>
        /// Unlike register or login, this call is never dropped: the coroutine waits behind any
        /// pending request.
        /// </summary>
        public void setAllowSpam(bool allow)
        {
            StartCoroutine(startAllowSpamCo(allow));
        }

        public void forgotPassword(string email)
        {
            if(req != null)
            {
                return;
            }
            reqType = ReqType.ForgotPassword;
            req = new BackendRequest();
            Request r = req.begin("service/forgotCloudAccount", "email=" + Uri.EscapeDataString(email), pkey, secret);
            StartCoroutine(r.execute());
        }
        IEnumerator startGetCreditsCo()
        {
            if (isOldToken())
            {
                refreshToken();
            }
            while (req != null)
            {
                yield return new WaitForSecondsRealtime(0.1f);
            }
            reqType = ReqType.GetCredits;
            req = new BackendRequest();
            Request r = req.begin("service/getCloudCredits", "email=" + Uri.EscapeDataString(email) + "&nt=" + nextToken, pkey, secret);
            StartCoroutine(r.execute());
        }
        public void getCredits()
        {
            StartCoroutine(startGetCreditsCo());
        }
        IEnumerator startListSlotsCo()
        {
            if (isOldToken())
            {
                refreshToken();
            }
            while (req != null)
            {
                yield return new WaitForSecondsRealtime(0.1f);
            }
            reqType = ReqType.ListSlots;
            req = new BackendRequest();
            Request r = req.begin("service/listCloudAccount", "email=" + Uri.EscapeDataString(email) + "&nt=" + nextToken, pkey, secret);
            StartCoroutine(r.execute());
        }
        public void listSlots()
        {
            StartCoroutine(startListSlotsCo());
        }
        /// <summary>
        /// Works in two stages. First the backend returns the next token, an upload URL and an
        /// upload token, and reqType Upload stops Update from taking that reply. Then the file is
        /// posted as a form to that URL, and the MD5 at index 1 of the reply is compared with the
        /// MD5 of the local data.
        /// </summary>
        IEnumerator startUploadCo(int slot, string fileName, byte[] data)
        {
            if (isOldToken())
            {
                refreshToken();
            }
            while (req != null)
            {
                yield return new WaitForSecondsRealtime(0.1f);
            }
            reqType = ReqType.Upload;
            req = new BackendRequest();
            Request r = req.begin("service/uploadCloudAccount", "email=" + Uri.EscapeDataString(email) + "&nt=" + nextToken, pkey, secret);
            StartCoroutine(r.execute());

            string uploadToken = null;
            string url = null;
            // Polls the reply itself and clears req, which also releases other waiting coroutines.
            while (req != null)
            {
                yield return new WaitForSecondsRealtime(0.1f);
                if (req.isDone)
                {
                    string response = req.getResponse;
                    if (response.StartsWith("ok"))
                    {
                        timeStamp = Utils.CurrentTimeMillis();
                        string[] splits = response.Split(new char[] { ',' });
                        nextToken = splits[1];
                        url = splits[2];
                        uploadToken = splits[3];
                    }
                    req = null;
                }
            }
            // url stays null after a reply that is not ok, so the callback reports failure and
            // nothing is posted.
            if(url == null)
            {
                callback.onUploadReceived(false, slot);
                yield break;
            }
            
            WWWForm form = new WWWForm();
            form.AddField("cloudFile", "true");
            form.AddField("app", pkey);
            form.AddField("token", uploadToken);
            form.AddField("account", email);
            // The field is slot followed by the number, for example slot 2 becomes slot2, which is
            // the form parseListSlots turns back into a number.
            form.AddField("slot", "slot" + slot);
            form.AddBinaryData("file", data, fileName);
            WWW w = new WWW(url, form);
            while (!w.isDone)
            {
                yield return new WaitForSecondsRealtime(0.1f);
            }
            // Success needs both an ok reply and matching checksums. A mismatch reports false.
            if (w.text.StartsWith("ok"))
            {
                string[] splits = w.text.Split(new char[] { ',' });
                string uploadMD5 = splits[1];
                string md5 = Utils.getMD5(data);
                callback.onUploadReceived(uploadMD5.Equals(md5), slot);
            }
            else
            {
                callback.onUploadReceived(false, slot);
            }
            w.Dispose();
        }
        /// <summary>
        /// Reads the whole file into memory in 1024-byte chunks before the coroutine starts. Only
        /// the file name part of the path is sent with the upload.
        /// </summary>
        public void uploadFile(int slot, string filePath)
        {
            FileStream fs = new FileStream(filePath, FileMode.Open);
            MemoryStream ms = new MemoryStream();
            byte[] buff = new byte[1024];
            int read = 0;
            while ((read = fs.Read(buff, 0, buff.Length)) > 0)
            {
                ms.Write(buff, 0, read);
            }
            fs.Close();

            byte[] data = ms.ToArray();
            ms.Close();

            string fileName = System.IO.Path.GetFileName(filePath);

            StartCoroutine(startUploadCo(slot, fileName, data));
        }
        /// <summary>
        /// Works in two stages. getDTokenCloudAccount returns the next token, a download token and
        /// an expected MD5. getCloudAccount then fetches the slot's bytes, with the download token
        /// sent in place of nt.
        /// </summary>
        IEnumerator startDownloadCo(int slot, string saveToPath)
        {
            if (isOldToken())
            {
                refreshToken();
            }
            while (req != null)
            {
                yield return new WaitForSecondsRealtime(0.1f);
            }
            reqType = ReqType.Download;
            req = new BackendRequest();
            Request r1 = req.begin("service/getDTokenCloudAccount", "email=" + Uri.EscapeDataString(email) + "&nt=" + nextToken+"&sl="+slot, pkey, secret);
            StartCoroutine(r1.execute());
            string downloadToken = null;
            string md5 = null;
            while (req != null)
            {
                yield return new WaitForSecondsRealtime(0.1f);
                if (req.isDone)
                {
                    string response = req.getResponse;
                    if (response.StartsWith("ok"))
                    {
                        timeStamp = Utils.CurrentTimeMillis();
                        string[] splits = response.Split(new char[] { ',' });
                        nextToken = splits[1];
                        downloadToken = splits[2];
                        md5 = splits[3];
                    }
                    req = null;
                }
            }
            if (downloadToken == null)
            {
                callback.onDownloadReceived(false, slot);
                yield break;
            }
            
            // A literal null MD5 from the server turns off checksum checking, so any bytes
            // returned are written.
            if("null".Equals(md5))
            {
                md5 = null;
            }
            reqType = ReqType.Download;
            req = new BackendRequest();
            r1 = req.begin("service/getCloudAccount", "email=" + Uri.EscapeDataString(email) + "&nt=" + downloadToken + "&slot=slot"+slot, pkey, secret);
            StartCoroutine(r1.execute());
            // Unlike the first stage, this loop breaks on completion without clearing req. Other
            // coroutines keep waiting until the file has been written, and req is cleared at the
            // end.
            while (req != null)
            {
                yield return new WaitForSecondsRealtime(0.1f);
                if (req.isDone)
                {
                    break;
                }
            }
            bool success = true;
            if (md5 != null)
            {
                string downloadedMD5 = Utils.getMD5(r1.bytes);
                success =  downloadedMD5.Equals(md5);
            }
            if (success)
            {
                // FileMode.Create replaces any existing file at saveToPath. Nothing is written
                // when the checksum differs.
                FileStream fs = new FileStream(saveToPath, FileMode.Create);
                fs.Write(r1.bytes, 0, r1.bytes.Length);
                fs.Flush();
                fs.Close();
                callback.onDownloadReceived(true, slot);
            }
            else
            {
                callback.onDownloadReceived(false, slot);
            }
            req = null;
        }
        public void downloadFile(int slot, string saveToPath)
        {
            StartCoroutine(startDownloadCo(slot, saveToPath));
        }
    }
}
