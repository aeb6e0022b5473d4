/*
 * Keeps one MstaSJobContrl per send-job ID. Lookup creates and stores a control on a miss, so
 * callers never register first. Refreshing a job also refreshes the mail account it uses. Removing
 * a control or disposing the list disposes the controls dropped, and the disposed flag lets the
 * send timer skip the list.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using System.Windows.Forms;
using Fenmedor.Com.MailStaff;

namespace Fenmedor.Com.MailStaff.Util { 
/// <summary>
/// 送信ジョブごとの MstaSJobContrl を保持・管理する一覧。
/// </summary>
public class MstaSJobContrlList {
	public bool disposed = false;

	private ArrayList controlList = new ArrayList();
	public MstaSJobContrlList() {
	}

	/// <summary>
	/// The search is linear, and the first control whose dataID matches wins.
	/// </summary>
	public MstaSJobContrl getMstSJobControl(string jobDataID) {
		foreach(MstaSJobContrl ctrl in controlList) {
			if(ctrl.dataID == jobDataID) {
				return ctrl;
			}
		}
		MstaSJobContrl newCtrl =new MstaSJobContrl (jobDataID);
		controlList.Add(newCtrl);
		return newCtrl;
	}

	public void refleshMstSJobControl(string jobDataID) {
		foreach(MstaSJobContrl ctrl in controlList) {
			if(ctrl.dataID == jobDataID) {
				ctrl.refreshData();
				MstaConfig.mctrl_list.refleshMstMailAccount(ctrl.mailAccountID);

			}
		}
	}

	public void removeMstaDataControl(String jobDataID) {
		foreach(MstaSJobContrl ctrl in controlList) {
			if(ctrl.dataID == jobDataID) {
				// Removing during the foreach only works because the loop returns at once, since
				// the ArrayList enumerator would throw on its next step.
				controlList.Remove(ctrl);
				ctrl.Dispose();
				return;
			}
		}
	}

	public void Dispose() {
		disposed = true;
		foreach(MstaSJobContrl ctrl in controlList) {
			ctrl.Dispose();
		}
		controlList.Clear();
	}

} // class

} // namespace
