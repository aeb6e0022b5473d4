/*
 * Dialog that edits one text-format setting (integer, real number, date, date-time or a check
 * value) and returns it as a string. The caller sets formatType, inputData and displayMode before
 * showing it, because the Load handler reads them. Load builds the matching format object from
 * inputData and copies its fields onto the controls. It then shows one of three panels, which
 * share one location, and renders a preview. Each control change runs that panel's handler, which
 * copies the controls back into the model, refreshes the preview, and enables the default button
 * only when the settings differ from the default. OK stores the model's serialized form in
 * outputData.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Fenmedor.Com.MailStaff.Forms
{
    public class TextFormatForm : Form
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the designer container only on an explicit dispose, not during finalization,
        /// and then lets the base form release its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.panelNumber = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.tbxNumSampleValue = new System.Windows.Forms.TextBox();
            this.labelNumShosuKeta = new System.Windows.Forms.Label();
            this.numNumShosuKeta = new System.Windows.Forms.NumericUpDown();
            this.cbxNumSyosuFix = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tbxNumSample = new System.Windows.Forms.TextBox();
            this.cbxNumFixSize = new System.Windows.Forms.CheckBox();
            this.labelNumKeta = new System.Windows.Forms.Label();
            this.numNumKeta = new System.Windows.Forms.NumericUpDown();
            this.cbxNumZero = new System.Windows.Forms.CheckBox();
            this.LabelNumCurrency = new System.Windows.Forms.Label();
            this.tbxNumCurrency = new System.Windows.Forms.TextBox();
            this.cbxNumCurrency = new System.Windows.Forms.CheckBox();
            this.cbxNumCamma = new System.Windows.Forms.CheckBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.panelDate = new System.Windows.Forms.Panel();
            this.grpDateTime = new System.Windows.Forms.GroupBox();
            this.label8 = new System.Windows.Forms.Label();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.rdoDateTimeTypeNone = new System.Windows.Forms.RadioButton();
            this.rdoDateTimeTypeHM = new System.Windows.Forms.RadioButton();
            this.label9 = new System.Windows.Forms.Label();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.tbxDateImput = new System.Windows.Forms.TextBox();
            this.tbxDateOutput = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rdoDateTypeMD = new System.Windows.Forms.RadioButton();
            this.rdoDateTypeYM = new System.Windows.Forms.RadioButton();
            this.rdoDateTypeYMD = new System.Windows.Forms.RadioButton();
            this.label4 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.grpDateSep = new System.Windows.Forms.GroupBox();
            this.rdoDateSepK = new System.Windows.Forms.RadioButton();
            this.rdoDateSepS = new System.Windows.Forms.RadioButton();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.rdoDateDaysLong = new System.Windows.Forms.RadioButton();
            this.rdoDateDaysShort = new System.Windows.Forms.RadioButton();
            this.rdoDateDaysNone = new System.Windows.Forms.RadioButton();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.rdoDateNumAuto = new System.Windows.Forms.RadioButton();
            this.rdoDateNumFix = new System.Windows.Forms.RadioButton();
            this.panelCheck = new System.Windows.Forms.Panel();
            this.rdoCheckYesNo = new System.Windows.Forms.RadioButton();
            this.rdoCheckHaiIie = new System.Windows.Forms.RadioButton();
            this.rdoCheckTrueFalse = new System.Windows.Forms.RadioButton();
            this.rdoCheckOnOff = new System.Windows.Forms.RadioButton();
            this.label12 = new System.Windows.Forms.Label();
            this.btnDefault = new System.Windows.Forms.Button();
            this.panelNumber.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numNumShosuKeta)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numNumKeta)).BeginInit();
            this.panelDate.SuspendLayout();
            this.grpDateTime.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.grpDateSep.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.panelCheck.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelNumber
            // 
            this.panelNumber.Controls.Add(this.label1);
            this.panelNumber.Controls.Add(this.tbxNumSampleValue);
            this.panelNumber.Controls.Add(this.labelNumShosuKeta);
            this.panelNumber.Controls.Add(this.numNumShosuKeta);
            this.panelNumber.Controls.Add(this.cbxNumSyosuFix);
            this.panelNumber.Controls.Add(this.label3);
            this.panelNumber.Controls.Add(this.tbxNumSample);
            this.panelNumber.Controls.Add(this.cbxNumFixSize);
            this.panelNumber.Controls.Add(this.labelNumKeta);
            this.panelNumber.Controls.Add(this.numNumKeta);
            this.panelNumber.Controls.Add(this.cbxNumZero);
            this.panelNumber.Controls.Add(this.LabelNumCurrency);
            this.panelNumber.Controls.Add(this.tbxNumCurrency);
            this.panelNumber.Controls.Add(this.cbxNumCurrency);
            this.panelNumber.Controls.Add(this.cbxNumCamma);
            this.panelNumber.Location = new System.Drawing.Point(7, 7);
            this.panelNumber.Name = "panelNumber";
            this.panelNumber.Size = new System.Drawing.Size(302, 241);
            this.panelNumber.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(98, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(17, 12);
            this.label1.TabIndex = 15;
            this.label1.Text = "値";
            // 
            // tbxNumSampleValue
            // 
            this.tbxNumSampleValue.Location = new System.Drawing.Point(143, 7);
            this.tbxNumSampleValue.Name = "tbxNumSampleValue";
            this.tbxNumSampleValue.Size = new System.Drawing.Size(130, 19);
            this.tbxNumSampleValue.TabIndex = 14;
            this.tbxNumSampleValue.TextChanged += new System.EventHandler(this.cbxNumValue_CheckedChanged);
            // 
            // labelNumShosuKeta
            // 
            this.labelNumShosuKeta.AutoSize = true;
            this.labelNumShosuKeta.Location = new System.Drawing.Point(73, 183);
            this.labelNumShosuKeta.Name = "labelNumShosuKeta";
            this.labelNumShosuKeta.Size = new System.Drawing.Size(29, 12);
            this.labelNumShosuKeta.TabIndex = 13;
            this.labelNumShosuKeta.Text = "桁数";
            //
            // numNumShosuKeta
            // 
            this.numNumShosuKeta.Location = new System.Drawing.Point(107, 179);
            this.numNumShosuKeta.Name = "numNumShosuKeta";
            this.numNumShosuKeta.Size = new System.Drawing.Size(38, 19);
            this.numNumShosuKeta.TabIndex = 12;
            this.numNumShosuKeta.ValueChanged += new System.EventHandler(this.cbxNumValue_CheckedChanged);
            // 
            // cbxNumSyosuFix
            // 
            this.cbxNumSyosuFix.AutoSize = true;
            this.cbxNumSyosuFix.Location = new System.Drawing.Point(29, 162);
            this.cbxNumSyosuFix.Name = "cbxNumSyosuFix";
            this.cbxNumSyosuFix.Size = new System.Drawing.Size(120, 16);
            this.cbxNumSyosuFix.TabIndex = 11;
            this.cbxNumSyosuFix.Text = "少数点未満桁固定";
            this.cbxNumSyosuFix.UseVisualStyleBackColor = true;
            this.cbxNumSyosuFix.CheckedChanged += new System.EventHandler(this.cbxNumValue_CheckedChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(84, 30);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 12);
            this.label3.TabIndex = 10;
            this.label3.Text = "出力結果";
            // 
            // tbxNumSample
            // 
            this.tbxNumSample.Location = new System.Drawing.Point(143, 27);
            this.tbxNumSample.Name = "tbxNumSample";
            this.tbxNumSample.ReadOnly = true;
            this.tbxNumSample.Size = new System.Drawing.Size(130, 19);
            this.tbxNumSample.TabIndex = 9;
            this.tbxNumSample.Text = "\\123,456,789";
            // 
            // cbxNumFixSize
            // 
            this.cbxNumFixSize.AutoSize = true;
            this.cbxNumFixSize.Location = new System.Drawing.Point(29, 100);
            this.cbxNumFixSize.Name = "cbxNumFixSize";
            this.cbxNumFixSize.Size = new System.Drawing.Size(114, 16);
            this.cbxNumFixSize.TabIndex = 7;
            this.cbxNumFixSize.Text = "桁数固定(右寄せ)";
            this.cbxNumFixSize.UseVisualStyleBackColor = true;
            this.cbxNumFixSize.CheckedChanged += new System.EventHandler(this.cbxNumValue_CheckedChanged);
            // 
            // labelNumKeta
            // 
            this.labelNumKeta.AutoSize = true;
            this.labelNumKeta.Location = new System.Drawing.Point(149, 124);
            this.labelNumKeta.Name = "labelNumKeta";
            this.labelNumKeta.Size = new System.Drawing.Size(29, 12);
            this.labelNumKeta.TabIndex = 6;
            this.labelNumKeta.Text = "桁数";
            // 
            // numNumKeta
            // 
            this.numNumKeta.Location = new System.Drawing.Point(184, 122);
            this.numNumKeta.Name = "numNumKeta";
            this.numNumKeta.Size = new System.Drawing.Size(38, 19);
            this.numNumKeta.TabIndex = 5;
            this.numNumKeta.ValueChanged += new System.EventHandler(this.cbxNumValue_CheckedChanged);
            // 
            // cbxNumZero
            // 
            this.cbxNumZero.AutoSize = true;
            this.cbxNumZero.Location = new System.Drawing.Point(29, 122);
            this.cbxNumZero.Name = "cbxNumZero";
            this.cbxNumZero.Size = new System.Drawing.Size(89, 16);
            this.cbxNumZero.TabIndex = 4;
            this.cbxNumZero.Text = "先行ゼロ埋め";
            this.cbxNumZero.UseVisualStyleBackColor = true;
            this.cbxNumZero.CheckedChanged += new System.EventHandler(this.cbxNumValue_CheckedChanged);
            // 
            // LabelNumCurrency
            // 
            this.LabelNumCurrency.AutoSize = true;
            this.LabelNumCurrency.Location = new System.Drawing.Point(127, 79);
            this.LabelNumCurrency.Name = "LabelNumCurrency";
            this.LabelNumCurrency.Size = new System.Drawing.Size(53, 12);
            this.LabelNumCurrency.TabIndex = 3;
            this.LabelNumCurrency.Text = "通貨記号";
            // 
            // tbxNumCurrency
            // 
            this.tbxNumCurrency.Location = new System.Drawing.Point(184, 75);
            this.tbxNumCurrency.Name = "tbxNumCurrency";
            this.tbxNumCurrency.Size = new System.Drawing.Size(19, 19);
            this.tbxNumCurrency.TabIndex = 2;
            this.tbxNumCurrency.Text = "\\";
            this.tbxNumCurrency.TextChanged += new System.EventHandler(this.cbxNumValue_CheckedChanged);
            // 
            // cbxNumCurrency
            // 
            this.cbxNumCurrency.AutoSize = true;
            this.cbxNumCurrency.Location = new System.Drawing.Point(29, 78);
            this.cbxNumCurrency.Name = "cbxNumCurrency";
            this.cbxNumCurrency.Size = new System.Drawing.Size(92, 16);
            this.cbxNumCurrency.TabIndex = 1;
            this.cbxNumCurrency.Text = "通貨記号有り";
            this.cbxNumCurrency.UseVisualStyleBackColor = true;
            this.cbxNumCurrency.CheckedChanged += new System.EventHandler(this.cbxNumValue_CheckedChanged);
            // 
            // cbxNumCamma
            // 
            this.cbxNumCamma.AutoSize = true;
            this.cbxNumCamma.Location = new System.Drawing.Point(29, 56);
            this.cbxNumCamma.Name = "cbxNumCamma";
            this.cbxNumCamma.Size = new System.Drawing.Size(103, 16);
            this.cbxNumCamma.TabIndex = 0;
            this.cbxNumCamma.Text = "カンマ区切り有り";
            this.cbxNumCamma.UseVisualStyleBackColor = true;
            this.cbxNumCamma.CheckedChanged += new System.EventHandler(this.cbxNumValue_CheckedChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(215, 251);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(129, 251);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // panelDate
            // 
            this.panelDate.Controls.Add(this.grpDateTime);
            this.panelDate.Controls.Add(this.groupBox6);
            this.panelDate.Location = new System.Drawing.Point(7, 7);
            this.panelDate.Name = "panelDate";
            this.panelDate.Size = new System.Drawing.Size(302, 241);
            this.panelDate.TabIndex = 3;
            // 
            // grpDateTime
            // 
            this.grpDateTime.Controls.Add(this.label8);
            this.grpDateTime.Controls.Add(this.groupBox5);
            this.grpDateTime.Controls.Add(this.label9);
            this.grpDateTime.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.grpDateTime.Location = new System.Drawing.Point(8, 169);
            this.grpDateTime.Name = "grpDateTime";
            this.grpDateTime.Size = new System.Drawing.Size(280, 56);
            this.grpDateTime.TabIndex = 12;
            this.grpDateTime.TabStop = false;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(7, 12);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(29, 12);
            this.label8.TabIndex = 8;
            this.label8.Text = "時間";
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.rdoDateTimeTypeNone);
            this.groupBox5.Controls.Add(this.rdoDateTimeTypeHM);
            this.groupBox5.Location = new System.Drawing.Point(77, 21);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(197, 28);
            this.groupBox5.TabIndex = 9;
            this.groupBox5.TabStop = false;
            // 
            // rdoDateTimeTypeNone
            // 
            this.rdoDateTimeTypeNone.AutoSize = true;
            this.rdoDateTimeTypeNone.Location = new System.Drawing.Point(74, 9);
            this.rdoDateTimeTypeNone.Name = "rdoDateTimeTypeNone";
            this.rdoDateTimeTypeNone.Size = new System.Drawing.Size(44, 16);
            this.rdoDateTimeTypeNone.TabIndex = 2;
            this.rdoDateTimeTypeNone.TabStop = true;
            this.rdoDateTimeTypeNone.Text = "無し";
            this.rdoDateTimeTypeNone.UseVisualStyleBackColor = true;
            this.rdoDateTimeTypeNone.CheckedChanged += new System.EventHandler(this.rdoDateValue_CheckedChanged);
            // 
            // rdoDateTimeTypeHM
            // 
            this.rdoDateTimeTypeHM.AutoSize = true;
            this.rdoDateTimeTypeHM.Location = new System.Drawing.Point(11, 9);
            this.rdoDateTimeTypeHM.Name = "rdoDateTimeTypeHM";
            this.rdoDateTimeTypeHM.Size = new System.Drawing.Size(47, 16);
            this.rdoDateTimeTypeHM.TabIndex = 0;
            this.rdoDateTimeTypeHM.TabStop = true;
            this.rdoDateTimeTypeHM.Text = "時分";
            this.rdoDateTimeTypeHM.UseVisualStyleBackColor = true;
            this.rdoDateTimeTypeHM.CheckedChanged += new System.EventHandler(this.rdoDateValue_CheckedChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(24, 31);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(35, 12);
            this.label9.TabIndex = 10;
            this.label9.Text = "形式：";
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.tbxDateImput);
            this.groupBox6.Controls.Add(this.tbxDateOutput);
            this.groupBox6.Controls.Add(this.label11);
            this.groupBox6.Controls.Add(this.label2);
            this.groupBox6.Controls.Add(this.groupBox1);
            this.groupBox6.Controls.Add(this.label4);
            this.groupBox6.Controls.Add(this.label7);
            this.groupBox6.Controls.Add(this.label10);
            this.groupBox6.Controls.Add(this.grpDateSep);
            this.groupBox6.Controls.Add(this.groupBox4);
            this.groupBox6.Controls.Add(this.label5);
            this.groupBox6.Controls.Add(this.label6);
            this.groupBox6.Controls.Add(this.groupBox3);
            this.groupBox6.Location = new System.Drawing.Point(9, 2);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(278, 171);
            this.groupBox6.TabIndex = 11;
            this.groupBox6.TabStop = false;
            // 
            // tbxDateImput
            // 
            this.tbxDateImput.Location = new System.Drawing.Point(110, 9);
            this.tbxDateImput.Name = "tbxDateImput";
            this.tbxDateImput.Size = new System.Drawing.Size(166, 19);
            this.tbxDateImput.TabIndex = 14;
            this.tbxDateImput.TextChanged += new System.EventHandler(this.rdoDateValue_CheckedChanged);
            // 
            // tbxDateOutput
            // 
            this.tbxDateOutput.Location = new System.Drawing.Point(110, 29);
            this.tbxDateOutput.Name = "tbxDateOutput";
            this.tbxDateOutput.ReadOnly = true;
            this.tbxDateOutput.Size = new System.Drawing.Size(166, 19);
            this.tbxDateOutput.TabIndex = 9;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(71, 12);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(17, 12);
            this.label11.TabIndex = 15;
            this.label11.Text = "値";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 15);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(29, 12);
            this.label2.TabIndex = 0;
            this.label2.Text = "日付";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rdoDateTypeMD);
            this.groupBox1.Controls.Add(this.rdoDateTypeYM);
            this.groupBox1.Controls.Add(this.rdoDateTypeYMD);
            this.groupBox1.Location = new System.Drawing.Point(77, 49);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(197, 28);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            // 
            // rdoDateTypeMD
            // 
            this.rdoDateTypeMD.AutoSize = true;
            this.rdoDateTypeMD.Location = new System.Drawing.Point(129, 8);
            this.rdoDateTypeMD.Name = "rdoDateTypeMD";
            this.rdoDateTypeMD.Size = new System.Drawing.Size(47, 16);
            this.rdoDateTypeMD.TabIndex = 2;
            this.rdoDateTypeMD.TabStop = true;
            this.rdoDateTypeMD.Text = "月日";
            this.rdoDateTypeMD.UseVisualStyleBackColor = true;
            this.rdoDateTypeMD.CheckedChanged += new System.EventHandler(this.rdoDateValue_CheckedChanged);
            // 
            // rdoDateTypeYM
            // 
            this.rdoDateTypeYM.AutoSize = true;
            this.rdoDateTypeYM.Location = new System.Drawing.Point(76, 8);
            this.rdoDateTypeYM.Name = "rdoDateTypeYM";
            this.rdoDateTypeYM.Size = new System.Drawing.Size(47, 16);
            this.rdoDateTypeYM.TabIndex = 1;
            this.rdoDateTypeYM.TabStop = true;
            this.rdoDateTypeYM.Text = "年月";
            this.rdoDateTypeYM.UseVisualStyleBackColor = true;
            this.rdoDateTypeYM.CheckedChanged += new System.EventHandler(this.rdoDateValue_CheckedChanged);
            // 
            // rdoDateTypeYMD
            // 
            this.rdoDateTypeYMD.AutoSize = true;
            this.rdoDateTypeYMD.Location = new System.Drawing.Point(11, 8);
            this.rdoDateTypeYMD.Name = "rdoDateTypeYMD";
            this.rdoDateTypeYMD.Size = new System.Drawing.Size(59, 16);
            this.rdoDateTypeYMD.TabIndex = 0;
            this.rdoDateTypeYMD.TabStop = true;
            this.rdoDateTypeYMD.Text = "年月日";
            this.rdoDateTypeYMD.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(17, 60);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(35, 12);
            this.label4.TabIndex = 4;
            this.label4.Text = "形式：";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(17, 146);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(35, 12);
            this.label7.TabIndex = 7;
            this.label7.Text = "曜日：";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(57, 32);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(53, 12);
            this.label10.TabIndex = 10;
            this.label10.Text = "出力結果";
            // 
            // grpDateSep
            // 
            this.grpDateSep.Controls.Add(this.rdoDateSepK);
            this.grpDateSep.Controls.Add(this.rdoDateSepS);
            this.grpDateSep.Location = new System.Drawing.Point(77, 78);
            this.grpDateSep.Name = "grpDateSep";
            this.grpDateSep.Size = new System.Drawing.Size(197, 28);
            this.grpDateSep.TabIndex = 3;
            this.grpDateSep.TabStop = false;
            // 
            // rdoDateSepK
            // 
            this.rdoDateSepK.AutoSize = true;
            this.rdoDateSepK.Location = new System.Drawing.Point(76, 8);
            this.rdoDateSepK.Name = "rdoDateSepK";
            this.rdoDateSepK.Size = new System.Drawing.Size(91, 16);
            this.rdoDateSepK.TabIndex = 1;
            this.rdoDateSepK.TabStop = true;
            this.rdoDateSepK.Text = "漢字(年月日)";
            this.rdoDateSepK.UseVisualStyleBackColor = true;
            this.rdoDateSepK.CheckedChanged += new System.EventHandler(this.rdoDateValue_CheckedChanged);
            // 
            // rdoDateSepS
            // 
            this.rdoDateSepS.AutoSize = true;
            this.rdoDateSepS.Location = new System.Drawing.Point(11, 8);
            this.rdoDateSepS.Name = "rdoDateSepS";
            this.rdoDateSepS.Size = new System.Drawing.Size(41, 16);
            this.rdoDateSepS.TabIndex = 0;
            this.rdoDateSepS.TabStop = true;
            this.rdoDateSepS.Text = "\"/\"";
            this.rdoDateSepS.UseVisualStyleBackColor = true;
            this.rdoDateSepS.CheckedChanged += new System.EventHandler(this.rdoDateValue_CheckedChanged);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.rdoDateDaysLong);
            this.groupBox4.Controls.Add(this.rdoDateDaysShort);
            this.groupBox4.Controls.Add(this.rdoDateDaysNone);
            this.groupBox4.Location = new System.Drawing.Point(77, 136);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(197, 28);
            this.groupBox4.TabIndex = 3;
            this.groupBox4.TabStop = false;
            // 
            // rdoDateDaysLong
            // 
            this.rdoDateDaysLong.AutoSize = true;
            this.rdoDateDaysLong.Location = new System.Drawing.Point(110, 8);
            this.rdoDateDaysLong.Name = "rdoDateDaysLong";
            this.rdoDateDaysLong.Size = new System.Drawing.Size(79, 16);
            this.rdoDateDaysLong.TabIndex = 2;
            this.rdoDateDaysLong.TabStop = true;
            this.rdoDateDaysLong.Text = "例(金曜日)";
            this.rdoDateDaysLong.UseVisualStyleBackColor = true;
            this.rdoDateDaysLong.CheckedChanged += new System.EventHandler(this.rdoDateValue_CheckedChanged);
            // 
            // rdoDateDaysShort
            // 
            this.rdoDateDaysShort.AutoSize = true;
            this.rdoDateDaysShort.Location = new System.Drawing.Point(55, 8);
            this.rdoDateDaysShort.Name = "rdoDateDaysShort";
            this.rdoDateDaysShort.Size = new System.Drawing.Size(55, 16);
            this.rdoDateDaysShort.TabIndex = 1;
            this.rdoDateDaysShort.TabStop = true;
            this.rdoDateDaysShort.Text = "例(金)";
            this.rdoDateDaysShort.UseVisualStyleBackColor = true;
            this.rdoDateDaysShort.CheckedChanged += new System.EventHandler(this.rdoDateValue_CheckedChanged);
            // 
            // rdoDateDaysNone
            // 
            this.rdoDateDaysNone.AutoSize = true;
            this.rdoDateDaysNone.Location = new System.Drawing.Point(11, 8);
            this.rdoDateDaysNone.Name = "rdoDateDaysNone";
            this.rdoDateDaysNone.Size = new System.Drawing.Size(44, 16);
            this.rdoDateDaysNone.TabIndex = 0;
            this.rdoDateDaysNone.TabStop = true;
            this.rdoDateDaysNone.Text = "無し";
            this.rdoDateDaysNone.UseVisualStyleBackColor = true;
            this.rdoDateDaysNone.CheckedChanged += new System.EventHandler(this.rdoDateValue_CheckedChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(16, 88);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(43, 12);
            this.label5.TabIndex = 5;
            this.label5.Text = "区切り：";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(16, 117);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(59, 12);
            this.label6.TabIndex = 6;
            this.label6.Text = "月日数字：";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.rdoDateNumAuto);
            this.groupBox3.Controls.Add(this.rdoDateNumFix);
            this.groupBox3.Location = new System.Drawing.Point(77, 107);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(197, 28);
            this.groupBox3.TabIndex = 4;
            this.groupBox3.TabStop = false;
            // 
            // rdoDateNumAuto
            // 
            this.rdoDateNumAuto.AutoSize = true;
            this.rdoDateNumAuto.Location = new System.Drawing.Point(11, 8);
            this.rdoDateNumAuto.Name = "rdoDateNumAuto";
            this.rdoDateNumAuto.Size = new System.Drawing.Size(47, 16);
            this.rdoDateNumAuto.TabIndex = 1;
            this.rdoDateNumAuto.TabStop = true;
            this.rdoDateNumAuto.Text = "可変";
            this.rdoDateNumAuto.UseVisualStyleBackColor = true;
            this.rdoDateNumAuto.CheckedChanged += new System.EventHandler(this.rdoDateValue_CheckedChanged);
            // 
            // rdoDateNumFix
            // 
            this.rdoDateNumFix.AutoSize = true;
            this.rdoDateNumFix.Location = new System.Drawing.Point(76, 8);
            this.rdoDateNumFix.Name = "rdoDateNumFix";
            this.rdoDateNumFix.Size = new System.Drawing.Size(109, 16);
            this.rdoDateNumFix.TabIndex = 0;
            this.rdoDateNumFix.TabStop = true;
            this.rdoDateNumFix.Text = "2桁固定(例\"01\")";
            this.rdoDateNumFix.UseVisualStyleBackColor = true;
            this.rdoDateNumFix.CheckedChanged += new System.EventHandler(this.rdoDateValue_CheckedChanged);
            // 
            // panelCheck
            // 
            this.panelCheck.Controls.Add(this.rdoCheckYesNo);
            this.panelCheck.Controls.Add(this.rdoCheckHaiIie);
            this.panelCheck.Controls.Add(this.rdoCheckTrueFalse);
            this.panelCheck.Controls.Add(this.rdoCheckOnOff);
            this.panelCheck.Controls.Add(this.label12);
            this.panelCheck.Location = new System.Drawing.Point(7, 7);
            this.panelCheck.Name = "panelCheck";
            this.panelCheck.Size = new System.Drawing.Size(302, 241);
            this.panelCheck.TabIndex = 4;
            // 
            // rdoCheckYesNo
            // 
            this.rdoCheckYesNo.AutoSize = true;
            this.rdoCheckYesNo.Location = new System.Drawing.Point(46, 77);
            this.rdoCheckYesNo.Name = "rdoCheckYesNo";
            this.rdoCheckYesNo.Size = new System.Drawing.Size(94, 16);
            this.rdoCheckYesNo.TabIndex = 4;
            this.rdoCheckYesNo.TabStop = true;
            this.rdoCheckYesNo.Text = "\"Yes\" / \"No\"";
            this.rdoCheckYesNo.UseVisualStyleBackColor = true;
            this.rdoCheckYesNo.CheckedChanged += new System.EventHandler(this.rdoCheck_CheckedChanged);
            // 
            // rdoCheckHaiIie
            // 
            this.rdoCheckHaiIie.AutoSize = true;
            this.rdoCheckHaiIie.Location = new System.Drawing.Point(46, 55);
            this.rdoCheckHaiIie.Name = "rdoCheckHaiIie";
            this.rdoCheckHaiIie.Size = new System.Drawing.Size(110, 16);
            this.rdoCheckHaiIie.TabIndex = 3;
            this.rdoCheckHaiIie.TabStop = true;
            this.rdoCheckHaiIie.Text = "\"はい\" / \"いいえ\"";
            this.rdoCheckHaiIie.UseVisualStyleBackColor = true;
            this.rdoCheckHaiIie.CheckedChanged += new System.EventHandler(this.rdoCheck_CheckedChanged);
            // 
            // rdoCheckTrueFalse
            // 
            this.rdoCheckTrueFalse.AutoSize = true;
            this.rdoCheckTrueFalse.Location = new System.Drawing.Point(46, 99);
            this.rdoCheckTrueFalse.Name = "rdoCheckTrueFalse";
            this.rdoCheckTrueFalse.Size = new System.Drawing.Size(112, 16);
            this.rdoCheckTrueFalse.TabIndex = 2;
            this.rdoCheckTrueFalse.TabStop = true;
            this.rdoCheckTrueFalse.Text = "\"True\" / \"False\"";
            this.rdoCheckTrueFalse.UseVisualStyleBackColor = true;
            this.rdoCheckTrueFalse.CheckedChanged += new System.EventHandler(this.rdoCheck_CheckedChanged);
            // 
            // rdoCheckOnOff
            // 
            this.rdoCheckOnOff.AutoSize = true;
            this.rdoCheckOnOff.Location = new System.Drawing.Point(46, 33);
            this.rdoCheckOnOff.Name = "rdoCheckOnOff";
            this.rdoCheckOnOff.Size = new System.Drawing.Size(91, 16);
            this.rdoCheckOnOff.TabIndex = 1;
            this.rdoCheckOnOff.TabStop = true;
            this.rdoCheckOnOff.Text = "\"On\" / \"Off\"";
            this.rdoCheckOnOff.UseVisualStyleBackColor = true;
            this.rdoCheckOnOff.CheckedChanged += new System.EventHandler(this.rdoCheck_CheckedChanged);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(3, 7);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(53, 12);
            this.label12.TabIndex = 0;
            this.label12.Text = "出力形式";
            // 
            // btnDefault
            // 
            this.btnDefault.Location = new System.Drawing.Point(16, 251);
            this.btnDefault.Name = "btnDefault";
            this.btnDefault.Size = new System.Drawing.Size(75, 23);
            this.btnDefault.TabIndex = 5;
            this.btnDefault.Text = "標準に戻す";
            this.btnDefault.UseVisualStyleBackColor = true;
            this.btnDefault.Click += new System.EventHandler(this.btnDefault_Click);
            // 
            // TextFormatForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(313, 281);
            this.Controls.Add(this.panelNumber);
            this.Controls.Add(this.panelDate);
            this.Controls.Add(this.panelCheck);
            this.Controls.Add(this.btnDefault);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TextFormatForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "TextFormatForm";
            this.Load += new System.EventHandler(this.TextFormatForm_Load);
            this.panelNumber.ResumeLayout(false);
            this.panelNumber.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numNumShosuKeta)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numNumKeta)).EndInit();
            this.panelDate.ResumeLayout(false);
            this.grpDateTime.ResumeLayout(false);
            this.grpDateTime.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.grpDateSep.ResumeLayout(false);
            this.grpDateSep.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.panelCheck.ResumeLayout(false);
            this.panelCheck.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel panelNumber;
        private System.Windows.Forms.CheckBox cbxNumFixSize;
        private System.Windows.Forms.Label labelNumKeta;
        private System.Windows.Forms.NumericUpDown numNumKeta;
        private System.Windows.Forms.CheckBox cbxNumZero;
        private System.Windows.Forms.Label LabelNumCurrency;
        private System.Windows.Forms.TextBox tbxNumCurrency;
        private System.Windows.Forms.CheckBox cbxNumCamma;
        private System.Windows.Forms.CheckBox cbxNumSyosuFix;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox tbxNumSample;
        private System.Windows.Forms.Label labelNumShosuKeta;
        private System.Windows.Forms.NumericUpDown numNumShosuKeta;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.CheckBox cbxNumCurrency;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbxNumSampleValue;
        private System.Windows.Forms.Panel panelDate;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton rdoDateTypeMD;
        private System.Windows.Forms.RadioButton rdoDateTypeYM;
        private System.Windows.Forms.RadioButton rdoDateTypeYMD;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.RadioButton rdoDateDaysLong;
        private System.Windows.Forms.RadioButton rdoDateDaysShort;
        private System.Windows.Forms.RadioButton rdoDateDaysNone;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.RadioButton rdoDateNumAuto;
        private System.Windows.Forms.RadioButton rdoDateNumFix;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GroupBox grpDateSep;
        private System.Windows.Forms.RadioButton rdoDateSepK;
        private System.Windows.Forms.RadioButton rdoDateSepS;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.RadioButton rdoDateTimeTypeHM;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.GroupBox grpDateTime;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.TextBox tbxDateImput;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox tbxDateOutput;
        private System.Windows.Forms.Panel panelCheck;
        private System.Windows.Forms.RadioButton rdoCheckYesNo;
        private System.Windows.Forms.RadioButton rdoCheckHaiIie;
        private System.Windows.Forms.RadioButton rdoCheckTrueFalse;
        private System.Windows.Forms.RadioButton rdoCheckOnOff;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.RadioButton rdoDateTimeTypeNone;
        private System.Windows.Forms.Button btnDefault;

        /// <summary>
        /// These field initializers run before InitializeComponent. Text assignments in the
        /// designer code, such as the currency box's "\", already raise the number handler, so a
        /// model object must exist by then. Load replaces the object for the chosen type.
        /// </summary>
        private Util.NumTextFormat numFormat = new Fenmedor.Com.MailStaff.Util.NumTextFormat();
        private Util.DateTextFormat dateFormat = new Fenmedor.Com.MailStaff.Util.DateTextFormat();
        private Util.CheckTextFormat checkFormat = new Fenmedor.Com.MailStaff.Util.CheckTextFormat();

        /// <summary>
        /// inputData is the serialized setting that Load parses. outputData is assigned only in
        /// btnOK_Click, so after Cancel it keeps whatever the caller left there.
        /// </summary>
        public string inputData, outputData;
        /// <summary>
        /// Passed to the NumTextFormat constructor. When set, it relabels the fixed-size checkbox
        /// and changes which checkbox enables the digit-count box.
        /// </summary>
        public bool displayMode;

        /// <summary>
        /// NUMBER and FLOAT share NumTextFormat and the number panel, and DATE and DATETIME share
        /// DateTextFormat and the date panel. The pairs differ only in a model flag and in which
        /// controls are visible.
        /// </summary>
        public enum FormatType { NUMBER, FLOAT, DATE, DATETIME, CHECK };
        public FormatType formatType;

        #region 初期化系

        public TextFormatForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Every case follows the same order: parse inputData into a fresh model, copy it to the
        /// controls with events suppressed, set the visible panel and a sample value, then call the
        /// handler directly. The direct call sets enable states, the preview and the default button
        /// even if no control event fired.
        /// </summary>
        private void TextFormatForm_Load(object sender, EventArgs e)
        {
            switch (formatType)
            {
                case FormatType.NUMBER:
                    this.Text = "フォーマット指定（数字：整数）";
                    if (displayMode)
                    {
                        cbxNumFixSize.Text = "右寄せ";
                    }
                    numFormat = new Fenmedor.Com.MailStaff.Util.NumTextFormat(this.displayMode);
                    numFormat.inputData(inputData);
                    // Set after inputData is parsed, so the dialog's type decides integer or real
                    // formatting regardless of what the stored string held.
                    numFormat.boolFloat = false;

                    numberFormatToDisplay();

                    panelDate.Visible = false;
                    panelNumber.Visible = true;
                    panelCheck.Visible = false;

                    // Setting the sample text raises TextChanged, and the handler runs here
                    // because isLoading is already false again.
                    tbxNumSampleValue.Text = "123456";
                    // The decimal controls are only hidden for integers. The handler still copies
                    // their values into numFormat.
                    numNumShosuKeta.Visible = false;
                    cbxNumSyosuFix.Visible = false;
                    labelNumShosuKeta.Visible = false;

                    cbxNumValue_CheckedChanged(null, null);
                    break;
                case FormatType.FLOAT:
                    this.Text = "フォーマット指定（数字：実数）";
                    if (displayMode)
                    {
                        cbxNumFixSize.Text = "右寄せ";
                    }
                    numFormat = new Fenmedor.Com.MailStaff.Util.NumTextFormat(this.displayMode);
                    numFormat.inputData(inputData);
                    numFormat.boolFloat = true;

                    numberFormatToDisplay();

                    panelDate.Visible = false;
                    panelNumber.Visible = true;
                    panelCheck.Visible = false;

                    tbxNumSampleValue.Text = "123456.7";
                    numNumShosuKeta.Visible = true;
                    cbxNumSyosuFix.Visible = true;
                    labelNumShosuKeta.Visible = true;

                    cbxNumValue_CheckedChanged(null, null);
                    break;
                case FormatType.DATE:
                    this.Text = "フォーマット指定（日付）";
                    dateFormat = new Fenmedor.Com.MailStaff.Util.DateTextFormat();
                    dateFormat.inputData(inputData);
                    // Set after parsing, so the dialog's type decides whether a time part is
                    // formatted.
                    dateFormat.boolDateTime = false;

                    dateFormatToDisplay();

                    panelDate.Visible = true;
                    panelNumber.Visible = false;
                    panelCheck.Visible = false;

                    tbxDateImput.Text = "2009/01/05";
                    // The time group is hidden for DATE, but rdoDateValue_CheckedChanged still
                    // copies its two radio buttons into the model.
                    grpDateTime.Visible = false;

                    rdoDateValue_CheckedChanged(null, null);
                    break;
                case FormatType.DATETIME:
                    this.Text = "フォーマット指定（日付時間）";
                    dateFormat = new Fenmedor.Com.MailStaff.Util.DateTextFormat();
                    dateFormat.inputData(inputData);
                    dateFormat.boolDateTime = true;

                    dateFormatToDisplay();

                    panelDate.Visible = true;
                    panelNumber.Visible = false;
                    panelCheck.Visible = false;

                    tbxDateImput.Text = "2009/01/05 15:05";
                    grpDateTime.Visible = true;

                    rdoDateValue_CheckedChanged(null, null);
                    break;
                case FormatType.CHECK:
                    this.Text = "フォーマット指定（チェック）";
                    checkFormat = new Fenmedor.Com.MailStaff.Util.CheckTextFormat();
                    checkFormat.inputData(inputData);

                    checkFormatToDisplay();

                    panelDate.Visible = false;
                    panelNumber.Visible = false;
                    panelCheck.Visible = true;

                    rdoCheck_CheckedChanged(null, null);
                    break;
            }
        }
        #endregion

        #region 数値の処理

        /// <summary>
        /// One flag shared by all three sections. While a *FormatToDisplay method writes the model
        /// onto the controls, each write raises a control event. Without the flag, the first write
        /// (for example the comma checkbox) would run the handler, which copies the other, not yet
        /// loaded controls back into the model and overwrites the loaded settings.
        /// </summary>
        bool isLoading;

        private void numberFormatToDisplay()
        {
            this.isLoading = true;

            cbxNumCamma.Checked = numFormat.comma;
            cbxNumCurrency.Checked = numFormat.currency;
            cbxNumZero.Checked = numFormat.zero;
            cbxNumFixSize.Checked = numFormat.fixSize;
            tbxNumCurrency.Text = numFormat.currencyStr;
            // The designer sets no Minimum or Maximum on either NumericUpDown, so the defaults of
            // 0 to 100 apply. A stored digit count outside that range makes this assignment throw
            // ArgumentOutOfRangeException.
            numNumKeta.Value = numFormat.keta;
            cbxNumSyosuFix.Checked = numFormat.syosuFix;
            numNumShosuKeta.Value = numFormat.syousuKeta;

            this.isLoading = false;
        }

        /// <summary>
        /// Shared by every control on the number panel. It recomputes everything from the current
        /// control state, so the order in which events arrive does not matter. The steps are:
        /// enable states, currency fallback, copy into numFormat, render the sample, default-button
        /// state.
        /// </summary>
        private void cbxNumValue_CheckedChanged(object sender, EventArgs e)
        {
            if (this.isLoading)
            {
                return;
            }
            tbxNumCurrency.Enabled = cbxNumCurrency.Checked;
            LabelNumCurrency.Enabled = cbxNumCurrency.Checked;

            // Clearing the currency box puts the backslash back. That assignment raises
            // TextChanged again, so the handler re-enters once with non-empty text before this
            // call continues.
            if (tbxNumCurrency.Text == "")
            {
                tbxNumCurrency.Text = "\\";
            }

            // In display mode only zero-fill enables the digit count. Otherwise either fixed size
            // or zero-fill does. For example, with displayMode false, fixed size checked and
            // zero-fill unchecked, the box is enabled; with displayMode true, the same state
            // disables it.
            if (displayMode)
            {
                numNumKeta.Enabled = cbxNumZero.Checked;
                labelNumKeta.Enabled = cbxNumZero.Checked;
            }
            else
            {
                numNumKeta.Enabled = (cbxNumFixSize.Checked || cbxNumZero.Checked);
                labelNumKeta.Enabled = (cbxNumFixSize.Checked || cbxNumZero.Checked);
            }

            numNumShosuKeta.Enabled = cbxNumSyosuFix.Checked;
            labelNumShosuKeta.Enabled = cbxNumSyosuFix.Checked;

            numFormat.comma = cbxNumCamma.Checked;
            numFormat.currency = cbxNumCurrency.Checked;
            numFormat.zero = cbxNumZero.Checked;
            numFormat.fixSize = cbxNumFixSize.Checked ;
            numFormat.currencyStr = tbxNumCurrency.Text ;
            numFormat.keta = (int)numNumKeta.Value;
            numFormat.syosuFix = cbxNumSyosuFix.Checked;
            numFormat.syousuKeta = (int)numNumShosuKeta.Value;

            // The sample is parsed straight into the model's sample field, as a long for integers
            // or a double for reals. TryParse uses the current culture. For example, "123456.7"
            // fails the long parse and shows the error text, but it parses as a double in FLOAT
            // mode.
            if (!numFormat.boolFloat)
            {
                if (long.TryParse(tbxNumSampleValue.Text, out numFormat.sampleValueLong))
                {
                    tbxNumSample.Text = "[" + numFormat.getSampleText() + "]";
                }
                else
                {
                    tbxNumSample.Text = "(変換できません)";
                }
            }
            else
            {
                if (double.TryParse(tbxNumSampleValue.Text, out numFormat.sampleValueDouble))
                {
                    tbxNumSample.Text = "[" + numFormat.getSampleText() + "]";
                }
                else
                {
                    tbxNumSample.Text = "(変換できません)";
                }
            }

            // Runs after the model is fully updated, so the button reflects the settings just
            // copied in.
            if (!numFormat.isDefault())
            {
                btnDefault.Enabled = true;
            }
            else
            {
                btnDefault.Enabled = false;
            }
        }
        #endregion

        #region 日時の処理

        /// <summary>
        /// Leaves outputData untouched, so the caller should read it only after DialogResult.OK.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Radio buttons in the same group box uncheck each other. When the model has more than one
        /// true flag in a group, the last one assigned in this sequence stays checked. When every
        /// flag in a group is false, no button in that group is checked.
        /// </summary>
        private void dateFormatToDisplay()
        {
            this.isLoading = true;

            rdoDateTypeYMD.Checked = dateFormat.dateTypeYMD;
            rdoDateTypeYM.Checked  = dateFormat.dateTypeYM;
            rdoDateTypeMD.Checked  = dateFormat.dateTypeMD;

            rdoDateSepS.Checked    = dateFormat.sepS;
            rdoDateSepK.Checked    = dateFormat.sepK;

            rdoDateNumAuto.Checked = dateFormat.numAuto;
            rdoDateNumFix.Checked  = dateFormat.numFix;

            rdoDateDaysLong.Checked  = dateFormat.daysLong;
            rdoDateDaysShort.Checked = dateFormat.daysShort;
            rdoDateDaysNone.Checked  = dateFormat.daysNone;

            rdoDateTimeTypeHM.Checked   = dateFormat.dateTimeTypeHM;
            rdoDateTimeTypeNone.Checked = dateFormat.dateTimeTypeNone;

            this.isLoading = false;
        }

        /// <summary>
        /// rdoDateTypeYMD has no handler of its own. Selecting it unchecks YM or MD, whose
        /// CheckedChanged events do run this method. A single click can run the method more than
        /// once, once per button that changes. Because each run rereads every radio button, the
        /// last run matches the settled selection.
        /// </summary>
        private void rdoDateValue_CheckedChanged(object sender, EventArgs e)
        {
            if (this.isLoading)
            {
                return;
            }
            dateFormat.dateTypeYMD = rdoDateTypeYMD.Checked;
            dateFormat.dateTypeYM  = rdoDateTypeYM.Checked;
            dateFormat.dateTypeMD  = rdoDateTypeMD.Checked;

            dateFormat.sepS        = rdoDateSepS.Checked;
            dateFormat.sepK        = rdoDateSepK.Checked;

            dateFormat.numAuto     = rdoDateNumAuto.Checked;
            dateFormat.numFix      = rdoDateNumFix.Checked;

            dateFormat.daysLong    = rdoDateDaysLong.Checked;
            dateFormat.daysShort   = rdoDateDaysShort.Checked;
            dateFormat.daysNone    = rdoDateDaysNone.Checked;

            dateFormat.dateTimeTypeHM  = rdoDateTimeTypeHM.Checked;
            dateFormat.dateTimeTypeNone  = rdoDateTimeTypeNone.Checked;

            // The default check runs before the sample parse, so a sample that fails to parse does
            // not affect the button.
            if (!dateFormat.isDefault())
            {
                btnDefault.Enabled = true;
            }
            else
            {
                btnDefault.Enabled = false;
            }

            // Parsed with the current culture. For example, "2009/01/05 15:05" yields a date and a
            // time for the preview. On failure, sampleValue becomes DateTime.MinValue and the
            // error text is shown instead of a preview.
            if (DateTime.TryParse(tbxDateImput.Text,out dateFormat.sampleValue))
            {
                this.tbxDateOutput.Text = "[" + dateFormat.getSampleText() + "]";
            }
            else
            {
                this.tbxDateOutput.Text = "(変換できません)";
            }
        }
        #endregion

        #region チェック形式
        /// <summary>
        /// Any type other than OnOff, HaiIie or YesNo, including TrueFalse itself, selects the
        /// True/False button.
        /// </summary>
        private void checkFormatToDisplay()
        {
            this.isLoading = true;
            switch (checkFormat.type)
            {
                case Util.CheckTextFormat.CheckTextFormatType.OnOff:
                    this.rdoCheckOnOff.Checked = true;
                    break;
                case Util.CheckTextFormat.CheckTextFormatType.HaiIie:
                    this.rdoCheckHaiIie.Checked = true;
                    break;
                case Util.CheckTextFormat.CheckTextFormatType.YesNo:
                    this.rdoCheckYesNo.Checked = true;
                    break;

                default:
                    this.rdoCheckTrueFalse.Checked = true;
                    break;
            }
            this.isLoading = false;
        }

        /// <summary>
        /// Runs for the button being unchecked as well as the one being checked, and maps the
        /// selection back to a type. When none of the first three buttons is checked, the type
        /// falls back to TrueFalse, which matches the fallback in checkFormatToDisplay.
        /// </summary>
        private void rdoCheck_CheckedChanged(object sender, EventArgs e)
        {
            if (this.isLoading)
            {
                return;
            }

            if (rdoCheckOnOff.Checked)
            {
                checkFormat.type = Util.CheckTextFormat.CheckTextFormatType.OnOff;
            }
            else if (rdoCheckHaiIie.Checked)
            {
                checkFormat.type = Util.CheckTextFormat.CheckTextFormatType.HaiIie;
            }
            else if (rdoCheckYesNo.Checked)
            {
                checkFormat.type = Util.CheckTextFormat.CheckTextFormatType.YesNo;
            }
            else
            {
                checkFormat.type = Util.CheckTextFormat.CheckTextFormatType.TrueFalse;
            }

            if (!checkFormat.isDefault())
            {
                btnDefault.Enabled = true;
            }
            else
            {
                btnDefault.Enabled = false;
            }
        }
        #endregion

        /// <summary>
        /// Serializes only the model that matches formatType. The other two models are ignored,
        /// even though their default instances exist.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            switch (formatType)
            {
                case FormatType.NUMBER:
                case FormatType.FLOAT:
                    this.outputData = numFormat.outputData();
                    break;
                case FormatType.DATE:
                case FormatType.DATETIME:
                    this.outputData = dateFormat.outputData();
                    break;
                case FormatType.CHECK:
                    this.outputData = checkFormat.outputData();
                    break;
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Resets the model first, then redraws the controls with events suppressed. Each case then
        /// calls its handler explicitly to refresh the preview and disable this button.
        /// </summary>
        private void btnDefault_Click(object sender, EventArgs e)
        {
            switch (formatType)
            {
                case FormatType.NUMBER:
                case FormatType.FLOAT:
                    numFormat.setDefault();
                    numberFormatToDisplay();
                    cbxNumValue_CheckedChanged(null, null);
                    break;
                case FormatType.DATE:
                case FormatType.DATETIME:
                    dateFormat.setDefault();
                    dateFormatToDisplay();
                    rdoDateValue_CheckedChanged(null, null);
                    break;
                case FormatType.CHECK:
                    this.checkFormat.setDefault();
                    this.checkFormatToDisplay();
                    rdoCheck_CheckedChanged(null, null);
                    break;
            }
            
        }
    }
}
