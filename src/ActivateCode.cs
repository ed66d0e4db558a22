/*
 * Accepts a code only if it is exactly 12 characters long, uses only the digits 0 to 7, and has
 * valid check digits at positions 7, 8 and 10. A code that passes is stored in lastCode, so
 * hasUsedCode reports true from then on.
 */
using UnityEngine;

public class ActivateCode {
    public static string lastCode = string.Empty;
	public static bool useCode(string code) 
	{
        code = code.ToUpper();
		char[] chars = {'0','1','2','3','4','5','6','7'};
		int[] serialKeys = new int[12];
		char[] orign_keys = code.ToCharArray();
		if(orign_keys.Length != 12)
		{
			return false;
		}
		for(int i=0;i<orign_keys.Length;i++)
		{
			// The index found equals the digit's own value, because the chars array lists the
			// digits 0 to 7 in order.
			int finedIndex = System.Array.FindIndex(chars,delegate(char obj) {
				return obj == orign_keys[i];
			});
			if(finedIndex < 0)
			{
				return false;
			} else {
				serialKeys[i] = finedIndex;
			}
		}
		int base1 = serialKeys[0]^serialKeys[2]^serialKeys[5]^serialKeys[9];
		int base2 = serialKeys[1]^serialKeys[3]^serialKeys[4]^serialKeys[6];
		while(base1 > chars.Length - 1)
		{
			base1 = base1 - (chars.Length - 1);
		}
		while(base2 > chars.Length - 1)
		{
			base2 = base2 - (chars.Length - 1);
		}
		
		int code_base3 = serialKeys[7]^serialKeys[8]^serialKeys[11];
		while(code_base3 > chars.Length - 1)
		{
			code_base3 = code_base3 - (chars.Length - 1);
		}
		
		// Position 7 must equal the XOR of positions 0, 2, 5 and 9. Position 8 must equal the XOR
		// of 1, 3, 4 and 6. Position 10 must equal the XOR of 7, 8 and 11.
		if((base1 != serialKeys[7])||(base2 != serialKeys[8])||(code_base3!=serialKeys[10]))
		{
			return false;
		}
        lastCode = code;
		return true;
	}
	
	public static bool hasUsedCode()
	{
		return !string.IsNullOrEmpty(ActivateCode.lastCode);
	}
}
