namespace Controles.Componentes
{
    partial class Entrada
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Caja = new System.Windows.Forms.TextBox();
            this.etiqueta = new System.Windows.Forms.Label();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.introduceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.vaciarCampoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasarAMayúsculasToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // Caja
            // 
            this.Caja.ContextMenuStrip = this.contextMenuStrip1;
            this.Caja.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Caja.Location = new System.Drawing.Point(0, 15);
            this.Caja.Name = "Caja";
            this.Caja.Size = new System.Drawing.Size(100, 20);
            this.Caja.TabIndex = 0;
            this.Caja.DoubleClick += new System.EventHandler(this.Caja_DoubleClick);
            this.Caja.TextChanged += new System.EventHandler(this.Caja_TextChanged);
            this.Caja.Leave += new System.EventHandler(this.Caja_Leave);
            this.Caja.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Caja_KeyPress);
            this.Caja.Enter += new System.EventHandler(this.Caja_Enter);
            // 
            // etiqueta
            // 
            this.etiqueta.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.etiqueta.ForeColor = System.Drawing.Color.Navy;
            this.etiqueta.Location = new System.Drawing.Point(0, 0);
            this.etiqueta.Name = "etiqueta";
            this.etiqueta.Size = new System.Drawing.Size(100, 16);
            this.etiqueta.TabIndex = 1;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.introduceToolStripMenuItem,
            this.vaciarCampoToolStripMenuItem,
            this.pasarAMayúsculasToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(177, 70);
            // 
            // introduceToolStripMenuItem
            // 
            this.introduceToolStripMenuItem.Name = "introduceToolStripMenuItem";
            this.introduceToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.introduceToolStripMenuItem.Text = "Fecha de hoy";
            this.introduceToolStripMenuItem.Click += new System.EventHandler(this.introduceToolStripMenuItem_Click);
            // 
            // vaciarCampoToolStripMenuItem
            // 
            this.vaciarCampoToolStripMenuItem.Name = "vaciarCampoToolStripMenuItem";
            this.vaciarCampoToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.vaciarCampoToolStripMenuItem.Text = "Vaciar campo";
            this.vaciarCampoToolStripMenuItem.Click += new System.EventHandler(this.vaciarCampoToolStripMenuItem_Click);
            // 
            // pasarAMayúsculasToolStripMenuItem
            // 
            this.pasarAMayúsculasToolStripMenuItem.Name = "pasarAMayúsculasToolStripMenuItem";
            this.pasarAMayúsculasToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            this.pasarAMayúsculasToolStripMenuItem.Text = "Pasar a mayúsculas";
            this.pasarAMayúsculasToolStripMenuItem.Click += new System.EventHandler(this.pasarAMayúsculasToolStripMenuItem_Click);
            // 
            // Entrada
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.LightSteelBlue;
            this.Controls.Add(this.Caja);
            this.Controls.Add(this.etiqueta);
            this.Name = "Entrada";
            this.Size = new System.Drawing.Size(100, 36);
            this.Leave += new System.EventHandler(this.Entrada_Leave);
            this.Resize += new System.EventHandler(this.Entrada_Resize);
            this.Enter += new System.EventHandler(this.Entrada_Enter);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.TextBox Caja;
        private System.Windows.Forms.Label etiqueta;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem introduceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem vaciarCampoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pasarAMayúsculasToolStripMenuItem;

    }
}
