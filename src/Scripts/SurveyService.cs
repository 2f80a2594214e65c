/*
 * Talks to a survey backend from a Unity component. Callers queue participation checks, survey
 * downloads and answer uploads, or ask for the open-survey list, and Update, run each frame,
 * starts the pending work and parses each text reply. Lookups share a single request slot, while
 * answers are uploaded one after another through their own requests. Parsed ids, flags and Survey
 * objects are handed to the SurveyCallback set by the caller. setApp supplies the keys passed with
 * every request, and myId is the player id sent with participation and answer requests.
 */
using System;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

namespace LanriTo {
	public class SurveyService : MonoBehaviour {
	
		private string pkey;
		private string secret;
		/// <summary>
		/// Lookup request in flight; while it is non-null, new lookups wait, and Update clears it
		/// before parsing the reply.
		/// </summary>
		private Backend.BackendRequest req = null;
		/// <summary>
		/// Survey ids waiting for a participation check; set back to null rather than left empty
		/// once drained.
		/// </summary>
		private List<long> surveysParticipateReq = null;
		private List<long> getSurveysReq = null;
		/// <summary>
		/// Answer uploads handled strictly in order, head first.
		/// </summary>
		private List<SendAnswer> answersToSend = null;
		/// <summary>
		/// Tells Update which parser handles req's reply; always set together with req.
		/// </summary>
		private RefreshType refreshType;
		private SurveyCallback callback;
		private string myIdStr;
		
		public string myId {
			get {
				return myIdStr;
			}
			set {
				myIdStr = value;
			}
		}
	
		public void setSurveyServiceCallback(SurveyCallback callback) {
			this.callback = callback;
		}
	
		/// <summary>
		/// These keys are passed to every backend request, so set them before starting any.
		/// </summary>
		public void setApp(string publicKey, string secretKey) {
			this.pkey = publicKey;
			this.secret = secretKey;
		}
		
		void Start() {
	
		}
		
		/// <summary>
		/// Starts immediately instead of queueing; a call while a lookup is in flight is dropped
		/// with no callback.
		/// </summary>
		public void refreshOpenSurveys() {
			if (req != null) return;
			this.refreshType = RefreshType.GetOpenList;
			this.req = new Backend.BackendRequest();
			Backend.Request job = this.req.begin("service/getOpenSurveys", "nada=n", pkey, secret);
			StartCoroutine(job.execute());
		}

		/// <summary>
		/// Sends the survey id and myId; the reply goes to parseCanParticiapte.
		/// </summary>
		private void fetchCanParticipateIn(long surveyId) {
			if (req != null) return;
			this.refreshType = RefreshType.GetCanParticipate;
			this.req = new Backend.BackendRequest();
			Backend.Request job = this.req.begin("service/canParticipateInSurvey", "sid="+surveyId + "&aid=" + this.myId, pkey, secret);			
			StartCoroutine(job.execute());
		}
		
		private void fetchSurvey(long surveyId) {
			if (req != null) return;
			this.refreshType = RefreshType.GetSurvey;
			this.req = new Backend.BackendRequest();
			Backend.Request job = this.req.begin("service/getSurvey", "sid="+surveyId, pkey, secret);
			StartCoroutine(job.execute());
		}
		
		/// <summary>
		/// A finished req is cleared before parsing, so a callback that calls refreshOpenSurveys is
		/// not ignored. When idle, one item is taken per frame in priority order: participation
		/// checks, then survey downloads, then answers. An answer upload does not hold req, so a
		/// lookup queued meanwhile can run alongside it.
		/// </summary>
		void Update () {
			if (this.req != null) {
				if (this.req.isDone) {
					string response = this.req.getResponse;
					this.req = null;
					switch (this.refreshType) {
						case RefreshType.GetOpenList:
							this.parseOpenList(response);
							break;
						case RefreshType.GetSurvey:
							this.parseSurvey(response);
							break;
						case RefreshType.GetCanParticipate:
							this.parseCanParticiapte(response);
							break;
					}	
				}
			} else {
				if (this.surveysParticipateReq != null) {
					
					// Each list goes back to null once emptied, which is how the else-if chain
					// tells that nothing is pending.
					long surveyId = this.surveysParticipateReq[0];
					this.surveysParticipateReq.RemoveAt(0);
					if (this.surveysParticipateReq.Count == 0) this.surveysParticipateReq = null;

					this.fetchCanParticipateIn(surveyId);

				} else if (this.getSurveysReq != null) {
					
					long surveyId = this.getSurveysReq[0];
					this.getSurveysReq.RemoveAt(0);
					if (this.getSurveysReq.Count == 0) this.getSurveysReq = null;
					
					this.fetchSurvey(surveyId);
					
				} else if (this.answersToSend != null) {
					// Only the head job is touched: it is started once, polled until done, then
					// removed. Completion is not checked for success, and only the final
					// participate job has notify set.
					SendAnswer job = this.answersToSend[0];
					if (!job.started) {
						Backend.Request request = job.startSend(pkey, secret);
						if (request != null) {
							StartCoroutine(request.execute());
						}
					} else {
						if (job.isDone()) {
							this.answersToSend.Remove(job);
							if (this.answersToSend.Count == 0) this.answersToSend = null;
							if (job.notify) {
								if (this.callback != null) {
									this.callback.onSurveyAnswersSent(job.surveyId);
								}
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Expects "ok,&lt;id&gt;,&lt;id&gt;..."; e.g. "ok,12,34" yields [12, 34]. Without the
		/// "ok," prefix no callback is made, and a non-numeric id makes Int64.Parse throw.
		/// </summary>
		private void parseOpenList(string str) {
			List<Int64> ids = new List<Int64>();
			if (!str.StartsWith("ok,")) {
				return;
			}
			string[] surveysIds = str.Split(',');
			for (int i = 1; i < surveysIds.Length; i++) {
				string surveyId = surveysIds[i];
				Int64 id = Int64.Parse(surveyId);
				ids.Add(id);
			}	
			if (this.callback != null) {
				this.callback.onOpenListReceived(ids);
			}
		}
		
		public class Choice {
			public string text;
			public int choiceId;
			public int selected;
			
			internal void parse(string str) {
				//c:1;;text 1;
				string q = str.Replace(";;", "§");
				string[] questions = q.Split('§');
				this.choiceId = int.Parse(questions[0].Substring(2));
				this.text = questions[1].Substring(0, questions[1].Length - 1);
			}
		}

		public class Question {
			public QuestionType type;
			public string question;
			public int questionId;
			public List<Choice> choices;
			
			public Question() {
				this.choices = new List<Choice>();
			}
			
			internal void parse(string str) {
				//q:103;;teste 1;;Choice{c:103;;choice 1;c:104;;choice 2;c:105;;choice3;}
				string[] args = str.Split('{');
				foreach (string arg in args)
				{
					if (arg.StartsWith("q:")) {
						string q = arg.Replace(";;", "§");
						string[] questions = q.Split('§');
						this.questionId = int.Parse(questions[0].Substring(2));
						this.question = questions[1];
						this.type = (QuestionType)Enum.Parse(typeof(QuestionType), questions[2]);
					} else if (arg.StartsWith("c:")) {
						// Splitting on ";c:" strips the prefix and separator from every choice but
						// the first, so they are put back before Choice.parse; the first part
						// becomes "c:103;;choice 1;", giving id 103 and text "choice 1".
						string[] parts = arg.Split(new string[] { ";c:" }, StringSplitOptions.None);
						for (int i = 0; i < parts.Length; i++) {
							string part = (i > 0 ? "c:" : "") + parts[i] + (i < parts.Length - 1 ? ";" : "");
							Choice c = new Choice();
							c.parse(part);
							this.choices.Add(c);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// A parsed survey plus the player's answers, which answer() fills and sendAnswers uploads.
		/// </summary>
		public class Survey {
			public Type type;
			public List<Question> questions;
			public List<Answer> answers;
			public long credits;
			public long surveyId;
			public int participated;
			
			public Survey() {
				this.questions = new List<Question>();
				this.answers = new List<Answer>();
			}
			
			public void answer(Question q, Choice c) {
				this.answer(q, c, null);
			}
			
			public void answer(Question q, string data) {
				this.answer(q, null, data);
			}
			
			/// <summary>
			/// Keeps at most one answer per question: an earlier one is removed first, iterating
			/// over a ToArray copy so the list can change. A free-text answer leaves choiceId at 0,
			/// and sendAnswers chooses its request form by whether data is null.
			/// </summary>
			private void answer(Question q, Choice c, string data) {
				//remove previous answers
				foreach (Answer a in this.answers.ToArray()) {
					if (a.questionId == q.questionId) {
						this.answers.Remove(a);
					}
				}
				Answer na = new Answer();
				na.questionId = q.questionId;
				if (c != null) na.choiceId = c.choiceId;
				na.data = data;
				this.answers.Add(na);
			}
			
			/// <summary>
			/// Each '['-separated segment loses its last three characters before its prefix is
			/// read: "t:" gives the Type, "id:" the survey id, "c:" the credits and "q:" a
			/// question. Empty segments, such as the one before a leading '[', are skipped, and
			/// questions whose id parses to 0 are discarded.
			/// </summary>
			internal void parse(string str) {
				string[] args = str.Split('[');
				foreach (string txt in args)
				{
					if (txt.Length < 1) continue;
					string arg = txt.Substring(0, txt.Length - 3);
					if (arg.StartsWith("t:")) {
						string tp = arg.Substring(2);
						 this.type = (Type) Enum.Parse(typeof(Type), tp);
					} else if (arg.StartsWith("id:")) {
						this.surveyId = long.Parse(arg.Substring(3));
					} else if (arg.StartsWith("c:")) {
						this.credits = long.Parse(arg.Substring(2));
					} else if (arg.StartsWith("q:")) {
						Question q = new Question();
						q.parse(arg);
						if (q.questionId != 0)
							this.questions.Add(q);
					}
				}
			}
		}
		
		public class Answer {
			public int questionId;
			public int choiceId;
			public string data;
		}
			
		/// <summary>
		/// Called from Update on the main thread; onSurveyAnswersSent fires once per sendAnswers
		/// call, after that call's last upload finishes.
		/// </summary>
		public interface SurveyCallback {
			void onOpenListReceived(List<Int64> openSurveyIds);
			void onCanParticipateReceived(long surveyId, bool canParticipate);
			void onSurveyReceived(Survey survey);
			void onSurveyAnswersSent(long surveyId);
		}
	
		/// <summary>
		/// Expects "&lt;status&gt;,&lt;surveyId&gt;": "ok,12" reports true for 12 and any other
		/// status reports false, while a reply without exactly two fields gives no callback.
		/// </summary>
		private void parseCanParticiapte(string str) {
			string[] args = str.Split(',');
			if (args.Length == 2) {
				Int64 surveyId = Int64.Parse(args[1]);
				if (this.callback != null) {
					if (args[0]=="ok") this.callback.onCanParticipateReceived(surveyId, true);
					else this.callback.onCanParticipateReceived(surveyId, false);
				}
			}
		}
		
		/// <summary>
		/// A survey that parses to id 0, such as a reply lacking an "id:" segment, is not passed
		/// on.
		/// </summary>
		private void parseSurvey(string str) {
			Survey s = new Survey();
			s.parse(str);
			if (s.surveyId != 0 && this.callback != null) {
				this.callback.onSurveyReceived(s);
			}
		}
		
		/// <summary>
		/// Ignores an id already waiting; once Update has taken it off the list, the same id can be
		/// queued again.
		/// </summary>
		public void getCanParticipate(long surveyId) {
			if (this.surveysParticipateReq == null) this.surveysParticipateReq = new List<Int64>();
			if (this.surveysParticipateReq.Contains(surveyId)) return;
			this.surveysParticipateReq.Add(surveyId);
		}
		
		public void getSurvey(long surveyId) {
			if (this.getSurveysReq == null) this.getSurveysReq = new List<Int64>();
			if (this.getSurveysReq.Contains(surveyId)) return;
			this.getSurveysReq.Add(surveyId);
		}
		
		/// <summary>
		/// Queues one upload per answer, sending free text as hex via Utils.strToHex and choices by
		/// cid. A final participate entry with notify set follows, so onSurveyAnswersSent fires
		/// only after all of this survey's uploads are done. Answers added to the survey later are
		/// not sent.
		/// </summary>
		public void sendAnswers(Survey survey) {
			Debug.Log("send anseors:"+survey.surveyId);
			foreach (Answer a in survey.answers) {
				Debug.Log ("answer:"+a.questionId + " " + a.choiceId + " freetext:" + a.data);
				
				if (this.answersToSend == null) this.answersToSend = new List<SendAnswer>();
				SendAnswer send = new SendAnswer();
				if (a.data != null) {
					string hexdata = Utils.strToHex(a.data);
					send.data = "sid="+survey.surveyId + "&qid=" + a.questionId + "&aid=" + this.myId + "&data=" + hexdata;
				} else {
					send.data = "sid="+survey.surveyId + "&qid=" + a.questionId + "&cid=" + a.choiceId + "&aid=" + this.myId;
				}
				this.answersToSend.Add(send);
			}
			//send the participate command
			SendAnswer send2 = new SendAnswer();
			send2.notify = true;
			send2.surveyId = survey.surveyId;
			send2.data = "sid="+ send2.surveyId + "&part=1&aid=" + this.myId;
			if (this.answersToSend == null) this.answersToSend = new List<SendAnswer>();
			this.answersToSend.Add(send2);
		}
		
		/// <summary>
		/// One answer upload with its own request, independent of the service's req slot.
		/// </summary>
		internal class SendAnswer {
			private Backend.BackendRequest req;
			internal string data;
			internal bool notify = false; //notifies the caller that the survey has been participated in
			public long surveyId;
			public bool started = false;
			
			/// <summary>
			/// A second call returns null, so the request is started only once.
			/// </summary>
			internal Backend.Request startSend(string pkey, string secret) {
				if (this.started) return null;
				this.started = true;
				this.req = new Backend.BackendRequest();
				Backend.Request job = this.req.begin("service/answerQuestion", this.data, pkey, secret);
				return job;
			}
			
			/// <summary>
			/// False until startSend has run, then follows the request's completion.
			/// </summary>
			public bool isDone() {
				if (this.req != null) return this.req.isDone;
				return false;
			}
		}
		
		/// <summary>
		/// "t:" values are parsed case-sensitively into these names.
		/// </summary>
		public enum Type {
			Survey, PublicPoll, PrivatePoll
		}
		
		public enum QuestionType {
			Choice, FreeText
		}
		
		public enum RefreshType {
			GetOpenList, GetSurvey, GetCanParticipate
		}
	}
}
