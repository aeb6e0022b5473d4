/*
 * Guesses the text encoding of a byte buffer by scoring byte patterns. A pass over control-range
 * bytes either decides a UTF-16 result or gives up with null. Then ESC sequences can return at
 * once. Otherwise three counters score byte pairs and triples against Shift JIS, EUC and UTF-8
 * ranges, and the one with the strictly highest score picks the code page. Ties and all-zero
 * scores, including an empty buffer, return null.
 */
using System.Text;

namespace Fenmedor.Com.MailStaff.Util
{
	/// <summary>
	/// MstaEncoding の概要の説明です。
	/// </summary>
	internal class MstaEncoding
	{
		public static Encoding GetCode(byte[] byts)
		{
			int len = byts.Length;
			int uniCodeHit = 0;
			int uniCodeBigEndianHit = 0;
			int sjisHit = 0;
			int euchit = 0;

			//バイト文字で0x07より下に行き当たった場合はUNICODEで決まり！
			for (int i = 0; i < len; i++)
			{
				// Any byte 0–6, 0x7F or 0xFF sends the result down this path, where the only
				// outcomes are Unicode or null.
				if (byts[i] <= 6 || byts[i] == 0x7f || byts[i] == 0xff)
				{
					uniCodeHit++;
					//長さがあって、文字ＣＯＤＥで０がある場合
					if (len -1 > i && byts[i] == 0x00 )
					{
						if(i > 0 && byts[i-1] <= 0x7F)
						{
							uniCodeBigEndianHit++;
						}
					}
				}
			}
			if (uniCodeHit > 0)
			{
				if(uniCodeBigEndianHit > 0)
				{
					return System.Text.Encoding.Unicode;
				}
				else
				{
					return null;
				}
			}

			//ＪＩＳ関連の処理
			for (int i = 0; i < len - 1; i++)
			{
				byte b2 = byts[i];
				byte b3 = byts[i + 1];

				// An ESC byte followed by a byte of 0x80 or more returns ASCII. The listed
				// sequences after ESC return code page 50220. Each len - k > i check keeps the
				// look-ahead inside the buffer.
				if (b2 == 0x1b)
				{
					if (b3 >= 0x80)
					{
						return System.Text.Encoding.ASCII;
					}
					else if (len - 2 > i && b3 == '$' && byts[i + 2] == '@')
					{
						return System.Text.Encoding.GetEncoding(50220);
					}
					else if (len - 2 > i && b3 == '$' && byts[i + 2] == 'B')
					{
						return System.Text.Encoding.GetEncoding(50220);
					}
					else if (len - 5 > i && b3 == '&' && byts[i + 2] == '@' && byts[i + 3] == 0x1b && byts[i + 4] == '$' && byts[i + 5] == 'B')
					{
						return System.Text.Encoding.GetEncoding(50220);
					}
					else if (len - 3 > i && b3 == '$' && byts[i + 2] == '(' && byts[i + 3] == 'D')
					{
						return System.Text.Encoding.GetEncoding(50220);
					}
					else if (len - 2 > i && b3 == '(' && (byts[i + 2] == 'B' || byts[i + 2] == 'J'))
					{
						return System.Text.Encoding.GetEncoding(50220);
					}
					else if (len - 2 > i && b3 == '(' && byts[i + 2] == 'I')
					{
						return System.Text.Encoding.GetEncoding(50220);
					}
				}
			}

			//ＳＨＩＦＴ　ＪＩＳの処理
			for (int i = 0; i < len - 1; i++)
			{
				byte b2 = byts[i];
				byte b3 = byts[i + 1];

				// A lead byte plus a trail byte in range adds 2, and i++ skips the trail byte so
				// it isn't also read as a lead.
				if ( ( b2 >= 0x81 && b2 <= 0x9f) ||(b2 >= 0xe0 && b2 <= 0xfc))
				{
					if (( b3 >= 0x40 && b3 <= 0x7e) || ( b3 >= 0x80 && b3 <= 0xfc))
					{
						sjisHit += 2;
						i++;
					}
				}
			}
			for (int i = 0; i < len - 1; i++)
			{
				byte b2 = byts[i];
				byte b3 = byts[i + 1];

				// Two-byte pairs, and three-byte runs led by 0x8F, are scored separately from the
				// Shift JIS pass. Their ranges overlap, so the same bytes can score in both.
				if (	(b2 >= 0xa1 && b2 <= 0xfe && b3 >= 0xa1 && b3 <= 0xfe) ||
						( b2 == 0x8e && b3 >= 0xa1 && b3 <= 0xdf ))
				{
					euchit += 2;
					i++;
				}
				else if(len -2 > i && b2 == 0x8f && b3 >= 0xa1 && b3 <= 0xfe && byts[i+2] >= 0xa1 && byts[i+2] <= 0xfe)
				{
					euchit += 3;
					i+=2;
				}
			}

			//ＵＴＦ－８の処理
			for (int i = 0; i < len - 1; i++)
			{
				byte b2 = byts[i];
				byte b3 = byts[i + 1];

				// uniCodeHit is reused here; it is still zero at this point, since a non-zero
				// value returned earlier.
				if (b2 >= 0xC0 && b2 <= 0xDF && b3 >= 0x80 && b3 <= 0xbf)
				{
					uniCodeHit += 2;
					i++;
				}
				else if(len -2 > i && b2 >= 0xe0 && b2 <= 0xef && b3 >= 0x80 && b3 <= 0xbf && byts[i+2] >= 0x80 && byts[i+2] <= 0xbf)
				{
					uniCodeHit += 3;
					i+=2;
				}
			}


			//判定処理
			if (sjisHit > 0 && sjisHit > euchit && sjisHit > uniCodeHit)
			{
				return System.Text.Encoding.GetEncoding(932);
			}
			else if (euchit > 0 && euchit > sjisHit && euchit > uniCodeHit)
			{
				return System.Text.Encoding.GetEncoding(51932);
			}
			else if (uniCodeHit > 0 && uniCodeHit > sjisHit && uniCodeHit > euchit)
			{
				return System.Text.Encoding.UTF8;
			}
			else
			{
				return null;
			}

		}

	}
}
