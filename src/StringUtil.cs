/*
 * Shared, reassignable user-facing messages for activation code outcomes.
 */
using UnityEngine;
using Vallevex;

public class StringUtil
{
	public static string ACTIVE_CODE_HAS_USED = "激活码已经使用";
	public static string ACTIVE_CODE_INCORRECT = "激活码无效";
	public static string ACTIVE_CODE_USED = "恭喜，激活码使用完毕，获得礼包";
}
