/*
 * On submit, rewrites the input's text so that any UTF-16 surrogate and any character in the
 * listed symbol ranges is replaced with "*". The result is written back to the input.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class UIInputWcatValidation : MonoBehaviour
{
	public void OnSubmit()
	{
		UIInput input = GetComponent<UIInput>();
		if( null != input )
			OnSubmit(input);
	}

	public void OnSubmit(UIInput input)
	{
		input.value = Validation(input.value);
		string inputText = input.value;
		string log = string.Empty;
		for(int i = 0; i < inputText.Length; i++)
		{
			string substr = inputText.Substring(i, 1);
			int charCode = UIInputWcatValidation.StringToInt32(substr);
			log += string.Format("0x{0:X4} ", charCode);
		}
	}

	public string Validation( string source )
	{
		for(int i = 0; i < source.Length; i++)
		{
			if(char.IsSurrogate(source, i))
			{
				// A full surrogate pair is removed as one unit and replaced by a single star; a
				// lone surrogate loses one code unit.
				source = source.Remove(i, char.IsSurrogatePair(source, i) ? 2 : 1);
				source = source.Insert(i, "*");

				// After each replacement the scan restarts from index 0. The star is neither a
				// surrogate nor in any range, so each pass makes progress.
				return Validation(source);
			}

			string substr = source.Substring(i, 1);
			int charCode = UIInputWcatValidation.StringToInt32(substr);

			// The ranges are tested against the UTF-16 code of the single char at i.
			if( ( 0x2150 <= charCode && charCode <= 0x219F ) ||
			    ( 0x2460 <= charCode && charCode <= 0x24EF ) ||
			    ( 0x2600 <= charCode && charCode <= 0x2604 ) ||
			    ( 0x2607 <= charCode && charCode <= 0x265F ) ||
			    ( 0x3220 <= charCode && charCode <= 0x324F ) ||
			    ( 0x3280 <= charCode && charCode <= 0x33FF ) ) 
			{
				source = source.Remove(i, 1);
				source = source.Insert(i, "*");

				return Validation(source);
			}
		}

		return source;
	}

    public static int StringToInt32(string s)
    {
        byte[] bytes = Encoding.Unicode.GetBytes(s);
        // Combines the little-endian UTF-16 bytes of the first char: U+2460 encodes as 0x60, 0x24,
        // giving 0x2460.
        return (bytes[1] << 8) + bytes[0];
    }
}
