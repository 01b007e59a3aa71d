namespace AutoUpdate
{
    partial class Form1
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.lb_UpdateInfo = new System.Windows.Forms.Label();
            this.pro_Update = new System.Windows.Forms.ProgressBar();
            this.lb_UpdateCountInfo = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lb_UpdateInfo
            // 
            this.lb_UpdateInfo.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lb_UpdateInfo.Location = new System.Drawing.Point(25, 96);
            this.lb_UpdateInfo.Name = "lb_UpdateInfo";
            this.lb_UpdateInfo.Size = new System.Drawing.Size(361, 23);
            this.lb_UpdateInfo.TabIndex = 0;
            this.lb_UpdateInfo.Text = "正在获取版本信息......";
            this.lb_UpdateInfo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pro_Update
            // 
            this.pro_Update.Location = new System.Drawing.Point(47, 59);
            this.pro_Update.Maximum = 10000;
            this.pro_Update.Name = "pro_Update";
            this.pro_Update.Size = new System.Drawing.Size(289, 23);
            this.pro_Update.TabIndex = 1;
            this.pro_Update.Visible = false;
            // 
            // lb_UpdateCountInfo
            // 
            this.lb_UpdateCountInfo.AutoSize = true;
            this.lb_UpdateCountInfo.Location = new System.Drawing.Point(343, 66);
            this.lb_UpdateCountInfo.Name = "lb_UpdateCountInfo";
            this.lb_UpdateCountInfo.Size = new System.Drawing.Size(0, 12);
            this.lb_UpdateCountInfo.TabIndex = 2;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(404, 186);
            this.Controls.Add(this.lb_UpdateCountInfo);
            this.Controls.Add(this.pro_Update);
            this.Controls.Add(this.lb_UpdateInfo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "升级程序";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lb_UpdateInfo;
        private System.Windows.Forms.ProgressBar pro_Update;
        private System.Windows.Forms.Label lb_UpdateCountInfo;
    }
}
