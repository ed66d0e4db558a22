// Stand-in for the Vxinyou payment SDK's data classes (SdkEntity) and its two callback interfaces.
using System.Collections.Generic;

namespace Vxinyou {
	public interface SdkListener {
		void authGetNotify(SdkEntity.AuthGetResult ret);
		void payApplyNotify(SdkEntity.PayApplyResult ret);
		void payOkNotify(SdkEntity.PayResponse ret);
		void voiceNotify(int playid, string voicePath);
	}

	// Implemented by the object registered with SdkUtil.regMsgHd: it receives each raw SDK message.
	public interface MsgInteface {
		void msg(string msg);
	}

	public class SdkEntity {
		public class AuthGetResult {
			public int status;            // 0 = ok
			public string message;
			public string authorizationCode;
		}

		public class PayApplyResult {
			public int status;            // 0 = ok
			public string message;
		}

		public class PayResponse {
			public int rstate;            // 0 = paid
			public List<PayResponseData> data = new List<PayResponseData>();
		}

		public class PayResponseData {
			public string billno;
			public double amt;
			public string appusername;
		}

		public class PayApply {
			public string appid;
			public string appname;
			public string appserverid;
			public string appservername;
			public string billno;
			public double payamt;
			public string prcid;
			public string prcname;
			public string ext1;
			public string ext2;
		}
	}
}
