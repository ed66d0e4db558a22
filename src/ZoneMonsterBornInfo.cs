/*
 * Plain data holders: a monster spawn entry with a count, and a batch index with its monster ids.
 */
using Schemas;
using System.Collections.Generic;

public class ZoneMonsterBornInfo{

	public SceneMapMonster raw = null;
	public int count = 0;

}

public class ZoneMonsterBatchInfo {
	public int batchIdx = 0;
	public List<int> monsterIds = new List<int>();
}
