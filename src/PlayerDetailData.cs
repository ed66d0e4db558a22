/*
 * Mutable record of a character's detailed stats and account data. Each setter stores its argument
 * unchanged, with no range or null checks, and each getter returns the stored value. Values exist
 * only in this object until a caller copies them elsewhere.
 */
using UnityEngine;

public class PlayerDetailData {
	
	private string accountName;//玩家账户名
	private int atk;//攻击力
	private int crit;//暴击
	private int def;//防御力
	private int deleteDate;//删除时间
	private int dodge;//闪避
	private int exp;//经验
	private int gold;//金币
	private int hitRate;//命中率
	private int hp;//hp
	private int angry;//怒气
	private int id;//角色ID
	private int level;
	private int mp;//蓝
	private string name;
	private int power;//玩家战斗力
	private int rmb;//钻石
	private string sceneId;//场景ID
	private int spirit;//斗志
	private int status;//角色是否存在0：存在，1：不存在（该号被删除）
	private string version;//版本号
	private int vip;//VIP等级
	private int vocation;//职业
	
	/// <summary>
	/// Numbers start at 0 and strings at null until the matching setter runs, so an unset stat
	/// cannot be told apart from a real 0.
	/// </summary>
	public PlayerDetailData() {
		
	}
	
	public void setAccountName(string accountName){
		this.accountName = accountName;
	}
	
	public string getAccountName(){
		return this.accountName;
	}
	
	public void setAtk(int atk){
		this.atk = atk;
	}
	
	public int getAtk(){
		return this.atk;
	}
	
	public void setCrit(int crit){
		this.crit = crit;
	}
	
	public int getCrit(){
		return this.crit;
	}
	
	public void setDef(int def){
		this.def = def;
	}
	
	public int getDef(){
		return this.def;
	}
	
	public void setDodge(int dodge){
		this.dodge = dodge;
	}
	
	public int getDodge(){
		return this.dodge;
	}
	
	public void setExp(int exp){
		this.exp = exp;
	}
	
	public int getExp(){
		return this.exp;
	}
	
	public void setGold(int gold){
		this.gold = gold;
	}
	
	public int getGold(){
		return this.gold;
	}
	
	public void setHitRate(int hitRate){
		this.hitRate = hitRate;
	}
	
	public int getHitRate(){
		return this.hitRate;
	}
	
	public void setHp(int hp){
		this.hp = hp;
	}
	
	public int getHp(){
		return this.hp;
	}
	
	public void setMp(int mp){
		this.mp = mp;
	}
	
	public int getMp(){
		return this.mp;
	}
	
	/// <summary>
	/// The value is stored as given; nothing here caps it or keeps it from going negative.
	/// </summary>
	public void setAngry(int angry){
		this.angry = angry;
	}
	
	public int getAngry(){
		return this.angry;
	}
	
	
	public void setId(int id){
		this.id = id;
	}
	
	public int getId(){
		return this.id;
	}
	
	/// <summary>
	/// The parameter is named voc but is stored in vocation.
	/// </summary>
	public void setVocation(int voc)
	{
		this.vocation = voc;
	}
	
	public int getVocation()
	{
		return this.vocation;
	}
	
	
	/// <summary>
	/// Level is kept apart from exp; setting one does not update the other.
	/// </summary>
	public void setLevel(int level){
		this.level = level;
	}
	
	public int getLevel(){
		return this.level;
	}
}
