/*
 * Masks slang words in text, and offers two simple checks on characters. Load is a coroutine that
 * must finish before CheckSlang, because CheckSlang uses the list Load fills. Load reads the
 * country's word file, one word per line, keeps the non-blank trimmed lines, and sorts them
 * longest first.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;

public class SlangFilter
{
    private List<string> m_slang_word = new List<string>();

    public SlangFilter() { }

	public IEnumerator Load()
	{
		string loc = string.Format( "slang/{0}_slang.txt", App.conf.country_code.ToString() );
		WWW www = App.patch.GetClientDataWWW( loc );
		yield return www;

		string str_slang_text = www.text;
		string[] str_words = str_slang_text.Split( '\n' );
		foreach( string slang in str_words ) {
			string temp = slang.Trim();
			if( !temp.Equals( string.Empty ) ) {
				m_slang_word.Add( temp );
			}
		}

		// Sorting longest first means a longer word is masked before any shorter word inside it.
		// For example, "abc" is starred whole before "ab" is tried.
		m_slang_word.Sort( delegate( string x, string y ) {
			return y.Length - x.Length;
		});
	}

	public string CheckSlang( string input )
	{
		// Matching runs on a lowercased copy, while the stars go into the original at the same
		// positions, so the unmatched letters keep their case.
		string temp = input.ToLower();
		for( int i = 0; i < m_slang_word.Count; ++i ) {
			bool bSlang = false;

			char[] cInput = input.ToCharArray();

			// Matched letters become '*' in temp as well, so that occurrence cannot match again
			// and the loop ends once every occurrence is masked.
			while( temp.Contains(m_slang_word[i]) ) {
				char[] tTemp = temp.ToCharArray();

				int slang_index = temp.IndexOf( m_slang_word[i] );
				for( int j = 0; j < m_slang_word[i].Length; ++j ) {
					cInput[slang_index] = '*';
					tTemp[slang_index++] = '*';
				}
				temp = new string( tTemp );
				bSlang = true;
			}

			if( bSlang ) {
				input = new string( cInput );
			}
		}

		return input;
	}



	
	/// <summary>
	/// 한글체크 유니코드와 문자 관련 유니코드 표 참조
	/// 한글 호환 자모(0x3130~0x318F) 영역의 유니코드만 비교했음
	/// </summary>
	public bool IsHangul( string input )
    {
		// Only the compatibility jamo block counts, so precomposed syllables such as U+AC00 return
		// false.
		for( int i = 0; i < input.Length; ++i ) {
			char c = input[i];
			if( 0x3130 <= c && c <= 0x318F ) {
                return true;
            }
        }

        return false;
    }

    public bool IsValidStr( string text )
    {
        string replaceText = System.Text.RegularExpressions.Regex.Replace(text, "[!@$%^&*\\-+=\\\\/,]{1}", string.Empty);
        // The text is valid only if no character from the set was removed, meaning the lengths
        // stay equal.
        return (text.Length == replaceText.Length);
    }
}
