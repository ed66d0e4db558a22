// Stand-in for the Vxinyou payment SDK's SdkUtil: a payment service that answers every payment UNPAID.
//
// TEST-ONLY: SdkUtil.answerNextPaymentPaid() makes the next payment, and that one alone, answer paid.
// It is there for tests of the paid path and nothing else calls it; no key, file or setting makes a
// payment answer paid.
//
// A payment (sendMsg(2, PayApply)) is answered at the next frame with two messages, sent with
// SendMessage("msg", text) to the GameObject named in regMsgHd; its msg() hands them to processMsg,
// which calls the listeners (registerListener) when regPayListener was called:
//   "payApply|<status>|<message>"                      -> payApplyNotify   (always "payApply|0|ok")
//   "payOk|<rstate>[|<billno>|<amt>|<appusername>]..." -> payOkNotify      (unpaid: "payOk|1", no orders)
// All of the service's state lives on a hidden GameObject, so Host.reset() clears it.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Vxinyou {
	public static class SdkUtil {
		public static void init() {
			service();
		}

		public static void regMsgHd(string gameObjectName) {
			service().handler = gameObjectName;
		}

		public static void registerListener(SdkListener l) {
			SdkService s = service();
			if (!s.listeners.Contains(l)) s.listeners.Add(l);
		}

		public static void unRegisterListener(SdkListener l) {
			SdkService s = SdkService.current();
			if (s != null) s.listeners.Remove(l);
		}

		public static void regPayListener() {
			service().payListening = true;
		}

		public static void unRegPayListener() {
			SdkService s = SdkService.current();
			if (s != null) s.payListening = false;
		}

		// TEST-ONLY: the next payment answers paid (one order: the apply's billno or a new one, its amount, "player").
		public static void answerNextPaymentPaid() {
			service().paidNext = true;
		}

		// Parses a message (format above) and hands it to the listeners.
		public static void processMsg(string msg) {
			SdkService s = SdkService.current();
			if (s == null || !s.payListening || string.IsNullOrEmpty(msg)) return;
			string[] f = msg.Split('|');
			if (f[0] == "payApply" && f.Length >= 3) {
				SdkEntity.PayApplyResult r = new SdkEntity.PayApplyResult();
				r.status = int.Parse(f[1], CultureInfo.InvariantCulture);
				r.message = f[2];
				foreach (SdkListener l in s.liveListeners()) l.payApplyNotify(r);
			} else if (f[0] == "payOk" && f.Length >= 2) {
				SdkEntity.PayResponse r = new SdkEntity.PayResponse();
				r.rstate = int.Parse(f[1], CultureInfo.InvariantCulture);
				for (int i = 2; i + 2 < f.Length; i += 3) {
					SdkEntity.PayResponseData d = new SdkEntity.PayResponseData();
					d.billno = f[i];
					d.amt = double.Parse(f[i + 1], CultureInfo.InvariantCulture);
					d.appusername = f[i + 2];
					r.data.Add(d);
				}
				foreach (SdkListener l in s.liveListeners()) l.payOkNotify(r);
			}
		}

		// type 2 = pay apply (payload SdkEntity.PayApply); the service serves no other request.
		public static void sendMsg(int type, object payload) {
			if (type != 2) return;
			SdkEntity.PayApply apply = payload as SdkEntity.PayApply;
			if (apply == null) throw new ArgumentException("sendMsg(2, ...) needs a SdkEntity.PayApply");
			SdkService s = service();
			s.post("payApply|0|ok");
			if (s.paidNext) {
				s.paidNext = false;
				string billno = string.IsNullOrEmpty(apply.billno) ? "VX" + (++s.bills).ToString("000000") : apply.billno;
				s.post("payOk|0|" + billno + "|" + apply.payamt.ToString("R", CultureInfo.InvariantCulture) + "|player");
			} else {
				s.post("payOk|1");
			}
		}

		static SdkService service() {
			SdkService s = SdkService.current();
			if (s != null) return s;
			GameObject go = new GameObject("VxinyouService");
			go.hideFlags = HideFlags.HideAndDontSave;
			UnityEngine.Object.DontDestroyOnLoad(go);
			return SdkService.instance = go.AddComponent<SdkService>();
		}
	}

	// The service's state and its courier: each frame it delivers the messages posted before that frame.
	class SdkService : MonoBehaviour {
		internal static SdkService instance;

		internal string handler;
		internal List<SdkListener> listeners = new List<SdkListener>();
		internal bool payListening;
		internal bool paidNext;
		internal int bills;
		List<string> pending = new List<string>();
		List<float> postedAt = new List<float>();

		internal static SdkService current() {
			return instance != null ? instance : null;
		}

		internal void post(string msg) {
			pending.Add(msg);
			postedAt.Add(Time.realtimeSinceStartup);
		}

		// Listeners that are destroyed Unity objects are dropped.
		internal List<SdkListener> liveListeners() {
			listeners.RemoveAll(l => l is UnityEngine.Object o && o == null);
			return new List<SdkListener>(listeners);
		}

		void Update() {
			float now = Time.realtimeSinceStartup;
			while (pending.Count > 0 && postedAt[0] < now) {
				string msg = pending[0];
				pending.RemoveAt(0);
				postedAt.RemoveAt(0);
				GameObject target = string.IsNullOrEmpty(handler) ? null : GameObject.Find(handler);
				if (target != null) target.SendMessage("msg", msg);
				else Debug.Log("Vxinyou: no message handler \"" + handler + "\" for " + msg);
			}
		}
	}
}
