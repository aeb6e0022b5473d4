/*
 * Caches receive-job control objects in memory, keyed by their dataID. The get method returns the
 * first match or creates, adds and returns a new one, so any ID asked for stays cached until
 * removed. Refresh reloads matching entries and notifies the mail-account list, remove takes one
 * entry out and disposes it, and Dispose disposes everything and raises the public disposed flag
 * that MstaRJobTimer checks before polling.
 */
using System.Collections;
using Fenmedor.Com.MailStaff.Util;

namespace Fenmedor.Com.MailStaff.Util
{
    /// <summary>
    /// 受信ジョブ管理リスト
    /// </summary>
    /// 2011/03/07
    public class MstaRJobContrlList
    {
        // ------------------------------------------
        // -- フィールド定義
        // ------------------------------------------
        public bool disposed = false;
        /// <summary>
        /// An untyped ArrayList; each foreach below casts its elements to MstaRJobContrl.
        /// </summary>
        private ArrayList controlList = new ArrayList();
        // ------------------------------------------
        // -- 基本メソッド定義
        // ------------------------------------------
        public MstaRJobContrlList()
        {
        }

        /// <summary>
        /// 受信ジョブ管理リストから取得、なければ作成。
        /// </summary>
        /// <param name="jobDataID">ジョブデータID(キー)</param>
        /// <returns>受信ジョブ管理</returns>
        /// 2011/03/07
        public MstaRJobContrl getMstRJobControl(string jobDataID)
        {
            foreach (MstaRJobContrl mrjc in controlList)
            {
                if (mrjc.dataID == jobDataID)
                {
                    return mrjc;
                }
            }
            // ない場合、メモリ上に受信ジョブ管理を作成し、リストに加える。
            MstaRJobContrl wk_mrjc = new MstaRJobContrl(jobDataID);
            // Creating on a miss means a mistyped ID adds a new entry rather than failing.
            controlList.Add(wk_mrjc);
            return wk_mrjc;
        }
        /// <summary>
        /// DBのデータ読み直しを行う
        /// </summary>
        /// <param name="jobDataID"></param>
        /// 2011/03/07
        public void refleshMstRJobControl(string jobDataID)
        {
            foreach (MstaRJobContrl mrjc in controlList)
            {
                if (mrjc.dataID == jobDataID)
                {
                    // There is no break, so every entry with this ID is refreshed, and each one's
                    // mail account is notified after it reloads.
                    mrjc.refreshData();
                    // メールアカウントの変更通知を行う
                    MstaConfig.mctrl_list.refleshMstMailAccount(mrjc.mailAccountID);
                }
            }

        }

        /// <summary>
        /// 受信ジョブ管理リストから削除
        /// </summary>
        /// <param name="jobDataID"></param>
        /// 2011/03/07
        public void removeMstaDataControl(string jobDataID)
        {
            foreach (MstaRJobContrl mrjc in controlList)
            {
                if (mrjc.dataID == jobDataID)
                {
                    // リストから除く
                    controlList.Remove(mrjc);
                    // 破棄する。
                    mrjc.Dispose();
                    // The break is required: removing from the ArrayList mid-foreach makes the
                    // next MoveNext throw.
                    break;
                }
            }
        }


        /// <summary>
        /// 全ての要素を破棄する。
        /// </summary>
        /// 2011/04/01
        public void Dispose()
        {
            // Set before disposing so the timer's disposed check stops starting new receives.
            this.disposed = true;

            foreach (MstaRJobContrl mrjc in controlList)
            {
                mrjc.Dispose();
            }
            // Cleared after the loop because clearing inside it would invalidate the enumerator.
            controlList.Clear();
        }

    }
}
