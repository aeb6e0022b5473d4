/*
 * Finds fields written as $$name$$ in a mail body and records each field's name and its character
 * offsets within the whole text. A caller sets Text, calls columnListPickup, then reads columnList
 * for the fields and isChanged to learn whether they differ from the previous scan. Each
 * MfmtSendDataDetail holds one field, and isSame compares two of them by names and offsets.
 */
using System;
using System.Collections;

namespace Fenmedor.Com.MailStaff.Util
{
    /// <summary>
    /// メール本文データ格納エリアクラス
    /// </summary>
    public class MfmtSendData
    {
        /// <summary>
        /// Marks both the start and the end of a field, so the same two characters open and close
        /// it.
        /// </summary>
        public const string TOKEN = "$$";

        public string Text;
        public String[] Lines;

        /// <summary>
        /// Fields found by the latest columnListPickup call, as MfmtSendDataDetail items; null
        /// until the first call.
        /// </summary>
        public ArrayList columnList;
        /// <summary>
        /// Starts true so the state counts as changed before any scan has run.
        /// </summary>
        public bool isChanged = true;

        public MfmtSendData ()
        {
        }

        /// <summary>
        /// メール本文データ格納エリアの項目リスト作成処理
        /// </summary>
        /// <returns></returns>
        public bool columnListPickup()
        {
            if ( Text == null )
            {
                Text = "";
            }
            int count = 0;

            // Built in a local that shadows the field, so the new list can be compared with the
            // previous one before the field is replaced.
            ArrayList columnList = new ArrayList();

            Lines = Text.Split('\n');

            for (int i = 0; i < Lines.Length; i++)
            {
                int pos = 0;
                while (pos < Lines[i].Length)
                {

                    int idxFrom = Lines[i].IndexOf(TOKEN, pos);
                    if (idxFrom == -1 || (idxFrom + TOKEN.Length) >= Lines[i].Length)
                    {
                        break;
                    }

                    int idxTo = Lines[i].IndexOf(TOKEN, idxFrom + TOKEN.Length);
                    // Two tokens with nothing between them, as in $$$$, end the scan of this line,
                    // as does a name of only spaces below.
                    if (idxTo == -1 || (idxTo - (idxFrom + TOKEN.Length)) <= 0)
                    {
                        break;
                    }
                    string columnNameOriginal = Lines[i].Substring(idxFrom + TOKEN.Length, idxTo - (idxFrom + TOKEN.Length));
                    if (columnNameOriginal.Trim().Length <= 0)
                    {
                        break;
                    }

                    MfmtSendDataDetail det = new MfmtSendDataDetail();
                    det.columnNameOriginal = columnNameOriginal;
                    det.columnName = columnNameOriginal.Trim();
                    // Offsets are into the whole Text: count is the length of all earlier lines
                    // plus one per removed '\n'. For "Hi $$Name$$" on the first line,
                    // prefixStartPos is 3, columnNameStartPos is 5 and safixStartPos is 9.
                    det.columnNameStartPos = count + idxFrom + TOKEN.Length;
                    det.prefixStartPos = count + idxFrom;
                    det.safixStartPos = count + idxTo;
                    columnList.Add(det);

                    // Resuming after the closing token keeps it from opening the next field, so
                    // "$$a$$b$$c$$" yields a and c, not b.
                    pos = idxTo + TOKEN.Length;
                }
                count += Lines[i].Length;
                count += 1; // +\n
            }

            // Previous list null or empty: changed only if the new one has fields. Equal counts:
            // changed if any pair in the same position differs by isSame. Different counts:
            // changed.
            if( this.columnList == null || this.columnList.Count == 0 )
            {
                if( columnList.Count == 0 )
                {
                    isChanged = false;  // ColumnList　0->0 no change
                }
                else
                {
                    isChanged = true;   // ColumnList　0->n change!!!
                }
            }
            else if (this.columnList.Count == columnList.Count)
            {
                isChanged = false;
                for (int i = 0; i < this.columnList.Count; i++)
                {
                    MfmtSendDataDetail det0 = (MfmtSendDataDetail)this.columnList[i];
                    MfmtSendDataDetail det1 = (MfmtSendDataDetail)columnList[i];

                    if( !det0.isSame(det1))
                    {
                        isChanged = true;   // ColumnList　n(changed)->n change!!!
                        break;
                    }
                }
            }
            else
            {
                isChanged = true;   // ColumnList　n->m change!!!
            }

            this.columnList = columnList;

            return true;
        }

    }

    /// <summary>
    /// メール本文データ格納エリアの項目リスト要素クラス
    /// </summary>
    public class MfmtSendDataDetail
    {
        public string columnName;
        public string columnNameOriginal;
        public int columnNameStartPos;
        public int prefixStartPos;
        public int safixStartPos;

        public string prefixStr = MfmtSendData.TOKEN;
        public string safixStr = MfmtSendData.TOKEN;

        /// <summary>
        /// Compares both names and the three offsets; prefixStr and safixStr are not compared. A
        /// null det throws.
        /// </summary>
        public bool isSame(MfmtSendDataDetail det)
        {
            if( !det.columnName.Equals(columnName) )
            {
                return false;
            }
            if (!det.columnNameOriginal.Equals(columnNameOriginal))
            {
                return false;
            }
            if (det.columnNameStartPos != columnNameStartPos)
            {
                return false;
            }
            if (det.prefixStartPos != prefixStartPos)
            {
                return false;
            }
            if (det.safixStartPos != safixStartPos)
            {
                return false;
            }

            return true;
        }
    }
}
