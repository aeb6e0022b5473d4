using System;

namespace Fenmedor.Com.MailStaff.Forms
{
    /// <summary>
    /// 別スレッドの処理から進捗を通知するためのインターフェース
    /// 中止された場合、Begin/SetRange/StepTo/SetText は ProgressStopException を投げる
    /// </summary>
    public interface IProgressCallback
    {
        /// <summary>進捗の開始（範囲を設定）</summary>
        void Begin(int minimum, int maximum);
        /// <summary>進捗の範囲を設定</summary>
        void SetRange(int minimum, int maximum);
        /// <summary>進捗を指定の値まで進める</summary>
        void StepTo(int val);
        /// <summary>処理中の内容を表示</summary>
        void SetText(string text);
        /// <summary>進捗の終了</summary>
        void End();
    }
}
