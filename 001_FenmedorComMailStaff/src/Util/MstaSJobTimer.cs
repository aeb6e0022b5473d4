/*
 * Polls the send-job table on a thread-pool timer, first 10 seconds after Run and then every 10
 * seconds. Each tick asks the control of every active job with SendJobAuto true to try an
 * automatic send. A tick returns early while the job table is still null or once the job control
 * list has been disposed. A control is fetched or created by the row's ID.
 */
using System;
using System.Data;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using Fenmedor.Com.MailStaff;

namespace Fenmedor.Com.MailStaff.Util { 
	/// <summary>
	/// メールの送信のタイマー
	/// 
	/// </summary>
  public class MstaSJobTimer {
	
	public System.Threading.Timer timer;
	// タイマで呼ばれる関数を示すデリゲート
	private System.Threading.TimerCallback	timerDelegate;

	public void Run(){
		MstaLog.outLog (MstaLog.LOG_LVL.INFO,"MstaSJobTimer.Run(); start");
		// デリゲート作成時に呼ばれる処理を指定
		timerDelegate = new System.Threading.TimerCallback( doAction );
		
		// タイマ生成と実行開始
		timer = new System.Threading.Timer( timerDelegate, null, 10000, 10000 );
	}

	public void doAction (Object obj){
		//送信ジョブを繰り返し実行を試みる
		if (MstaConfig.meta_sendJob.getDataTable() == null) {return;} //初期化中の場合はそのままreturn
		if(MstaConfig.sjobctrl_list.disposed) {
			return;
		}
		DataTable table = MstaConfig.meta_sendJob.getDataTable();
		// Select() で行を写してから回す。送信中に画面側で表が変わっても列挙が壊れない
		foreach (DataRow row in table.Select()) {
			if (row.RowState != DataRowState.Deleted && row.RowState != DataRowState.Detached
			    && row["Status"].ToString() == MstaDBSendJOB.Status_Active
			    && bool.Parse(row["SendJobAuto"].ToString())) {
				String id = row["ID"].ToString ();
				MstaSJobContrl sjc = MstaConfig.sjobctrl_list.getMstSJobControl (id);
				sjc.tryAutoSendJob ();
			}
		}
	}
	
	public MstaSJobTimer() 
	{
	}
} // class
} // namespace
