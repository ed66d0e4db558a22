/*
 * Singleton bridge to a native payment SDK. Start initialises the SDK and registers this object
 * for messages and callbacks. msg hands each raw message to SdkUtil.processMsg, which turns it
 * into calls on the notify methods. payApply stores the bill number, amount and callback, then
 * sends the apply message. payApplyNotify reports a failed apply, and payOkNotify reports each
 * paid bill or the error. The callback is cleared after either report, so later notifications do
 * not reach it.
 */
using UnityEngine;
using Vxinyou;
using Schemas;

public class SDK : MonoBehaviour,SdkListener,MsgInteface{
	
	/// <summary>
	/// Callback for the current apply; set by payApply and nulled after a failed apply or any pay
	/// notification.
	/// </summary>
	private onPayResponse resp = null;
	private double payment;
	public static SDK instance = null;

	/// <summary>
	/// Reset to false by payApply and set to true by payApplyNotify on both success and failure.
	/// </summary>
	public bool hasApplyOk = false;
	//此对象是单例对象:
	//默认的支付所需参数appid,appname
	private string msgData = "c# msg";      
	private string testAppName = "ARMOR HERO";
	private string testAppid = "YOUR_APP_ID";

	/// <summary>
	/// Log of every raw message received, each followed by CRLF.
	/// </summary>
	private string rsvdata = string.Empty; 
	private string billno = string.Empty;


	void Start () {
		// Initialize sdk
		SdkUtil.init();
		// Register this object as msg processor
		SdkUtil.regMsgHd("SDK");// 向游戏主进程发送消息, 参数基本都是字符串或字符串型参数
		// Register this object as listener
		SdkUtil.registerListener(this);//由sdk管理的各种回调，使用事件分发管理起来
		SdkUtil.regPayListener();
	}

	void Update () {
	
	}

 
	
	void Awake ()
	{
		// Set in Awake so it is available before any Start runs; a later SDK object replaces it.
		instance = this;
	}

	void OnDestroy ()
	{
		// Undoes the pay and listener registrations made in Start.
		SdkUtil.unRegPayListener();
		SdkUtil.unRegisterListener(this);
	}

	//load model.process it
	public void msg(string msg)
	{
		rsvdata += msg+"\r\n";
		SdkUtil.processMsg (msg);//解析SDK发过来的消息, 解析后调用SDK 的对应解析函数
	}


	public void authGetNotify(Vxinyou.SdkEntity.AuthGetResult ret)
	{
		if(ret.status == 0)//获得授权码成功
		{
			msgData = "get authorization code ok  , code = "+ret.authorizationCode;
		}
		else
		{
			msgData = "get authorization code error , error no = "+ret.status+" msg = "+ret.message;
		}
	}

		
	public void payApplyNotify(Vxinyou.SdkEntity.PayApplyResult ret ){

		if(ret.status == 0)//申请成功
		{
			msgData += "pay apply  ok:"+billno+"\r\n";
			hasApplyOk = true;
		}
		else
		{
			msgData = "pay apply error , error no = "+ret.status+" msg = "+ret.message+","+billno +"\r\n";
			if(resp != null)
			{
				// A rejected apply reports false with the bill number and amount saved by
				// payApply, plus the SDK's message.
				resp(false , billno , payment.ToString() , ret.message);
			}
			resp = null;
			hasApplyOk = true;//申请失败了，也不需要获得申请ok 的通知。
		}
	}

	public void payOkNotify(Vxinyou.SdkEntity.PayResponse ret)
	{
		if(ret.rstate == 0)//支付成功
		{
			msgData += "支付成功\n";
			
			// One callback per paid entry: two entries give two true calls before resp is cleared
			// below.
			foreach(var e in ret.data)
			{
				msgData += "\nbillno = "+e.billno+"  amt = "+e.amt +" "+e.appusername;
				
				if(resp != null)
				{
					resp(true , e.billno , e.amt.ToString(),e.appusername);
				}
				
			}
		}
		else
		{
			msgData = "pay Notify error , error no = "+ret.rstate;
			if(resp != null)
			{
				// A failed payment reports an empty bill number and amount "0".
				resp(false , string.Empty , "0","error no = "+ret.rstate);
			}
		}
		
		// Cleared on both branches, so each callback gets answers from only one pay notification.
		resp = null;
	}

	public void voiceNotify(int playid,string voicePath)
	{
		
		
	}

	void voiceProcessOK()
	{//自己可以控制这里
	}

	void OnGUI()
	{
	}




	public void payApply(string billno,string prcname,double payment,onPayResponse resp)
	{
			
		hasApplyOk = false;//初始化为false;
		
		//申请购买商品,本接口可重复调用,重复调用时要注意保证同一个计费单号 ( billno ) 是同一个商品  , 知道通知才代表购买成功.
		
		SdkEntity.PayApply apply = new SdkEntity.PayApply ();
		apply.appid = testAppid;
		apply.appname = testAppName;
		apply.appserverid = string.Empty;
		apply.appservername = string.Empty;
		//这里需要从网络请求订单号，提交服务器，由服务器向vxinyou订单申请过来的；
		//单机游戏也可以做成本地的订单池，这里只是验证sdk用，就由sdk找vxinyou订单号 了。
		apply.billno = string.Empty;
		apply.payamt = payment;
		//保证同一个商品的计费代码( prcid ) 是同一个商品, 不同的商品的计费代码( prcid ) 不能一样
		apply.prcid = "price_no";
		apply.prcname = prcname;
		apply.ext1 = "tag1";
		apply.ext2 = "tag2";

		// Saved so payApplyNotify can report a failure against this bill and amount.
		this.payment = payment;
		this.billno = billno;
		this.resp = resp;
		SdkUtil.regMsgHd("SDK");// the title screen may have taken the messages since Start
		SdkUtil.sendMsg (2, apply);//发送msg
		
	}

	/// <summary>
	/// Returns the SDK component on the object named "SDK", the same name passed to regMsgHd. When
	/// no such object exists, it first creates one with the component.
	/// </summary>
	public static SDK create(){
		GameObject tmp = GameObject.Find("SDK");
		if(tmp == null){
			tmp = new GameObject("SDK");
			tmp.AddComponent<SDK>();
		}
		return tmp.GetComponent<SDK>();
	}
}
