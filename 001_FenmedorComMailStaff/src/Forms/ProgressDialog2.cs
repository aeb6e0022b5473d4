/*
 * Shows progress from a worker thread in a modal dialog. The UI thread opens it with ShowDialog,
 * and the worker calls the IProgressCallback methods. Those methods wait until Load has signalled
 * initEvent, then run their changes on the UI thread through Invoke. A Cancel click only sets
 * abort, and the worker learns of it at its next Begin, SetRange, StepTo or SetText call. End
 * closes the form without checking abort.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Fenmedor.Com.MailStaff.Util;

namespace Fenmedor.Com.MailStaff.Forms
{
    /// <summary>
    /// 進捗ダイアログ：ShowDialog で表示し、別スレッドの処理から IProgressCallback で進捗を受ける。
    /// 中止ボタンが押された後の Begin/SetRange/StepTo/SetText は ProgressStopException を投げる。
    /// End で閉じる。
    /// </summary>
    public class ProgressDialog2 : Form, IProgressCallback
    {
        /// <summary>タイトル</summary>
        public string titleRoot = "";
        /// <summary>タイトルに進捗(%)を表示する</summary>
        public bool titleStatus = false;
        /// <summary>中止ボタンを使用する</summary>
        public bool CancelEnabe = false;

        /// <summary>
        /// Written on the UI thread and read on the worker thread, hence volatile.
        /// </summary>
        private volatile bool abort = false;
        /// <summary>
        /// Blocks worker calls until the form has loaded, since Invoke needs the window handle.
        /// </summary>
        private ManualResetEvent initEvent = new ManualResetEvent(false);

        private System.Windows.Forms.Label lblText;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Button btnCancel;

        public ProgressDialog2()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblText = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblText
            // 
            this.lblText.Location = new System.Drawing.Point(12, 9);
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(350, 15);
            this.lblText.TabIndex = 0;
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(12, 28);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(350, 18);
            this.progressBar.TabIndex = 1;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(287, 53);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "中止";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // ProgressDialog2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(374, 84);
            this.ControlBox = false;
            this.Controls.Add(this.lblText);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ProgressDialog2";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.ProgressDialog2_Load);
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                initEvent.Close();
            }
            base.Dispose(disposing);
        }

        private void ProgressDialog2_Load(object sender, EventArgs e)
        {
            this.Text = titleRoot;
            this.btnCancel.Enabled = CancelEnabe;
            // Set last, after the title and button state are in place.
            initEvent.Set();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Only flags the stop; the worker keeps running until it next reports progress.
            abort = true;
            btnCancel.Enabled = false;
            lblText.Text = "中止しています...";
        }

        /// <summary>画面の表示を待ち、中止されていれば ProgressStopException、でなければ画面のスレッドで実行</summary>
        private void invokeStep(MethodInvoker m)
        {
            initEvent.WaitOne();
            if (abort)
            {
                throw new ProgressStopException(titleRoot + "を中止しました。");
            }
            // Invoke is synchronous, so the worker waits until the UI change is done.
            Invoke(m);
        }

        public void Begin(int minimum, int maximum)
        {
            // Begin is SetRange followed by StepTo(minimum), so an abort is noticed at either
            // step.
            SetRange(minimum, maximum);
            StepTo(minimum);
        }

        public void SetRange(int minimum, int maximum)
        {
            invokeStep(delegate
            {
                progressBar.Minimum = minimum;
                progressBar.Maximum = maximum;
            });
        }

        public void StepTo(int val)
        {
            invokeStep(delegate
            {
                // The value is clamped to the range: with a range of 0 to 200, StepTo(250) shows
                // 200 and, with titleStatus on, the title ends in (100%), while StepTo(50) gives
                // (25%). A zero-width range leaves the title unchanged.
                progressBar.Value = Math.Max(progressBar.Minimum, Math.Min(progressBar.Maximum, val));
                if (titleStatus && progressBar.Maximum > progressBar.Minimum)
                {
                    this.Text = titleRoot + " (" + (100 * (progressBar.Value - progressBar.Minimum) / (progressBar.Maximum - progressBar.Minimum)) + "%)";
                }
            });
        }

        public void SetText(string text)
        {
            invokeStep(delegate
            {
                lblText.Text = text;
            });
        }

        public void End()
        {
            // End also waits for Load but skips the abort check, so it closes the dialog even
            // after a stop.
            initEvent.WaitOne();
            Invoke(new MethodInvoker(this.Close));
        }
    }
}
