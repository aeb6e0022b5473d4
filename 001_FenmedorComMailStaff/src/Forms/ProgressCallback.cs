/*
 * Reports progress to the debug log instead of a window: Begin, SetText and End write lines
 * prefixed with titleRoot, while SetRange and StepTo ignore their values. It has no stop button,
 * so nothing here raises ProgressStopException.
 */
using System;
using Fenmedor.Com.MailStaff.Util;

namespace Fenmedor.Com.MailStaff.Forms
{
    /// <summary>
    /// 画面を出さない進捗通知（内容はログに出力する）
    /// </summary>
    public class ProgressCallback : IProgressCallback
    {
        public string titleRoot = "";

        public void Begin(int minimum, int maximum)
        {
            MstaLog.outLog(MstaLog.LOG_LVL.DEBUG, titleRoot + "：開始");
        }

        public void SetRange(int minimum, int maximum)
        {
        }

        public void StepTo(int val)
        {
        }

        public void SetText(string text)
        {
            MstaLog.outLog(MstaLog.LOG_LVL.DEBUG, titleRoot + "：" + text);
        }

        public void End()
        {
            MstaLog.outLog(MstaLog.LOG_LVL.DEBUG, titleRoot + "：終了");
        }
    }
}
