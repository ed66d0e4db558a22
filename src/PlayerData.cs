/*
 * Plain holder for a character summary: each private field has a get/set pair that stores or
 * returns the value unchanged, with no range or null checks.
 */
using UnityEngine;

public class PlayerData {
	
	/// <summary>
	/// Nothing is set here, so every number starts at 0 and name starts as null until the matching
	/// setter is called.
	/// </summary>
	public PlayerData()
	{
				
	}
	
	//角色状态0：角色删除状态,1：正常状态
	private int status;
	
	//职业
	private int vocation;
	//角色ID
	private int id;
	//角色名
	private string name;
	//等级
	private int level;
	//战力
	private int power;
	//角色删除时间,如果存在该数据代表删除，如果删除后没有在规定时间内恢复，系统自动删除该角色
	private int deleteDate;
	
	
	
	/// <summary>
	/// Any int is accepted, including 0 and negative values.
	/// </summary>
	public void setDeleteDate(int deleteDate){
		this.deleteDate = deleteDate;
	}
	
	public int getDeleteDate(){
		return this.deleteDate;
	}
	
	public void setId(int id){
		this.id = id;
	}
	
	public int getId(){
		return this.id;
	}
	
	public void setLevel(int level){
		this.level = level;
	}
	
	public int getLevel(){
		return this.level;
	}
	
	public void setName(string name){
		this.name = name;
	}
	
	public string getName(){
		return this.name;
	}
	
	public void setPower(int power){
		this.power = power;
	}
	
	public int getPower(){
		return this.power;
	}
	
	
	public void setStatus(int status){
		this.status = status;
	}
	
	public int getStatus(){
		return this.status;
	}
	
	public void setVocation(int vocation){
		this.vocation = vocation;
	}
	
	public int getVocation(){
		return this.vocation;
	}
}
