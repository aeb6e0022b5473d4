using System;
using Fenmedor.Com.MailStaff.Util;
using System.Security.Cryptography;
using System.Threading;
using System.Data;

namespace Fenmedor.Com.MailStaff.Util
{
    /// <summary>
    /// 受信ジョブタイマー
    /// </summary>
    /// 2012/06/01
    public class MstaRJobTimer
    {
        // ------------------------------------------
        // -- フィールド定義
        // ------------------------------------------
        public Timer timer;
        /// <summary>
        /// Kept in a field together with timer so the timer is not collected while it runs.
        /// </summary>
        private TimerCallback timerDelegate;
        // ------------------------------------------
        // -- 基本メソッド定義
        // ------------------------------------------

        //被呼び出し関数定義　ウィンドウ、コントロールを使わない場合に作成
        public void Run()
        {
            //10秒置きに実行するように設定
            //Timerクラスのインスタンスを
            //作成したとき、すぐにサンプル処理は開始される
            //もし、処理を遅らせたい場合は、
            //インスタンスを作成せず、Changeメソッドなどで開始を行う
            this.timerDelegate = new TimerCallback(this.doAction);
            // The first callback fires 10 seconds after Run and then every 10 seconds on a thread
            // pool thread, so one tick may overlap the next.
            this.timer = new Timer( this.timerDelegate,
                                null,   // state: コールバックメソッドに渡すオブジェクト
                                10000,   // dueTime: 最初のタイマーイベントまでの時間 10秒
                                10000);  // periodic: 2回目との間隔 10秒
        }

        public void doAction(object obj)
        {
            try
            {
                // A licence check failure is only logged, so reception still proceeds on this
                // tick.
                MstaConfig.checkLicenceInLogic();

            }
            catch(Exception e)
            {
                MstaLog.outLog(MstaLog.LOG_LVL.WARNING, "ライセンス再評価Exception", e);
            }

            // Ends the tick before the receive-job table has been loaded.
            if (MstaConfig.meta_receiveJob.getDataTable() == null)  return;
            if (MstaConfig.rjobctrl_list.disposed) return;

            DataTable dt = MstaConfig.meta_receiveJob.getDataTable();
            // Select() で行を写してから回す。受信中に画面側で表が変わっても列挙が壊れない
            foreach (DataRow dr in dt.Select())
            {
                // Deleted rows, and rows removed from the table since Select(), are skipped first
                // because reading their fields throws; RecvAuto must hold a "True" or "False" text
                // or Boolean.Parse throws.
                if (dr.RowState != DataRowState.Deleted && dr.RowState != DataRowState.Detached
                    && dr["Status"].ToString() == MstaDBReceiveJOB.Status_Active
                    && Boolean.Parse(dr["RecvAuto"].ToString()))
                {
                    string jobID = dr["ID"].ToString();
                    // Creates the controller on first use, so each active automatic job gets one.
                    MstaRJobContrl mrjc = MstaConfig.rjobctrl_list.getMstRJobControl(jobID);
                    mrjc.tryAutoReceive();
                }
            }
        }
    }
}
