/*
 * Keeps one MstaMailContrl per job id in a list, creating it on first lookup and disposing it when
 * it is removed or when the whole list is torn down.
 */
using System.Collections;

namespace Fenmedor.Com.MailStaff.Util
{
    public class MstaMailContrlList
    {
        ArrayList controlList = new ArrayList();
        public MstaMailContrlList()
        {
        }
        /// <summary>
        /// Returns the stored control for jobId, or creates, stores and returns a new one, so
        /// repeated calls with one id share the same object.
        /// </summary>
        public MstaMailContrl getMstMailControl(string jobId)
        {
            foreach (MstaMailContrl o in controlList)
            {
                if (o.jobId == jobId)
                {
                    return o;
                }
            }
            MstaMailContrl result = new MstaMailContrl( jobId);
            controlList.Add(result);
            return result;
        }
        /// <summary>
        /// Only the first match is removed and disposed; returning right after Remove stops the
        /// foreach before it steps over the changed ArrayList.
        /// </summary>
        public void removeMstMailControl(string jobId)
        {
            foreach (MstaMailContrl o in controlList)
            {
                if (o.jobId == jobId)
                {
                    controlList.Remove(o);
                    o.Dispose();
                    return;
                }
            }
        }
        /// <summary>
        /// Returns null for an unknown jobId instead of adding an entry.
        /// </summary>
        public MstaMailContrl getMstMailControlNoNewObj(string jobId)
        {
            foreach (MstaMailContrl o in controlList)
            {
                if (o.jobId == jobId)
                {
                    return o;
                }
            }
            return null;
        }
        public void Dispose()
        {
            foreach (MstaMailContrl o in controlList)
            {
                o.Dispose();
            }
            controlList.Clear();
            MstaLog.outLog(MstaLog.LOG_LVL.INFO, "MailControl Dispose status_lock Wati");
            // Taking and releasing the static status_lock makes Dispose wait until its current
            // holder lets go.
            lock (MstaMailContrl.status_lock)
            {
                MstaLog.outLog(MstaLog.LOG_LVL.INFO, "MailControl status_lock release");
            }
        }
        /// <summary>
        /// Refreshes every control with this account id, not just the first.
        /// </summary>
        public void refleshMstMailAccount(string mailAccountID)
        {
            foreach (MstaMailContrl o in controlList)
            {
                if (o.mailAccountID == mailAccountID)
                {
                    o.refreshMailAccount();
                }
            }
        }
    }
}
