/*
 * Edits an Account through a modal dialog. With Modify, the constructor copies the account's five
 * values into the text boxes; with Add, the boxes keep their designer text. OK only sets
 * DialogResult, which closes the dialog and raises Closing. FormClosing then checks description,
 * address, port and user in that order, and writes all five values into the same Account object
 * the caller passed. Cancel closes without writing anything.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ixnoZa.DVR
{
	/// <summary>
	/// Dialog that creates or edits an Account in place. Values reach the passed account only when
	/// the form closes with OK, and only once every field passes validation.
	/// </summary>
	public class AddAccountForm : System.Windows.Forms.Form
	{
        private MenuItem menuItemCancel;
        private MenuItem menuItemOK;
        private TextBox textBoxDescription;
        private TextBox textBoxIP;
        private TextBox textBoxUser;
        private TextBox textBoxPassword;
        private TextBox textBoxPort;
        private Label labelDescription;
        private Label labelIP;
        private Label labelPort;
        private Label labelUser;
        private Label labelPassword;
        /// <summary>
        /// This is the caller's own object, so edits land on it directly and nothing is handed
        /// back.
        /// </summary>
        private Account m_account;
        private AddAccountActions m_action;
        /// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
                if (components != null)
                {
                    components.Dispose();
                }
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddAccountForm));
            this.menuItemCancel = new System.Windows.Forms.MenuItem();
            this.menuItemOK = new System.Windows.Forms.MenuItem();
            this.labelDescription = new System.Windows.Forms.Label();
            this.labelIP = new System.Windows.Forms.Label();
            this.labelPort = new System.Windows.Forms.Label();
            this.labelUser = new System.Windows.Forms.Label();
            this.labelPassword = new System.Windows.Forms.Label();
            this.textBoxDescription = new System.Windows.Forms.TextBox();
            this.textBoxIP = new System.Windows.Forms.TextBox();
            this.textBoxUser = new System.Windows.Forms.TextBox();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.textBoxPort = new System.Windows.Forms.TextBox();
            System.Windows.Forms.MainMenu mainMenu1 = new System.Windows.Forms.MainMenu();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            mainMenu1.MenuItems.Add(this.menuItemCancel);
            mainMenu1.MenuItems.Add(this.menuItemOK);
            // 
            // menuItemCancel
            // 
            resources.ApplyResources(this.menuItemCancel, "menuItemCancel");
            this.menuItemCancel.Click += new System.EventHandler(this.MenuItemCancelClick);
            // 
            // menuItemOK
            // 
            resources.ApplyResources(this.menuItemOK, "menuItemOK");
            this.menuItemOK.Click += new System.EventHandler(this.ClickMenuItemOK);
            // 
            // labelDescription
            // 
            resources.ApplyResources(this.labelDescription, "labelDescription");
            this.labelDescription.Name = "labelDescription";
            // 
            // labelIP
            // 
            resources.ApplyResources(this.labelIP, "labelIP");
            this.labelIP.Name = "labelIP";
            // 
            // labelPort
            // 
            resources.ApplyResources(this.labelPort, "labelPort");
            this.labelPort.Name = "labelPort";
            // 
            // labelUser
            // 
            resources.ApplyResources(this.labelUser, "labelUser");
            this.labelUser.Name = "labelUser";
            // 
            // labelPassword
            // 
            resources.ApplyResources(this.labelPassword, "labelPassword");
            this.labelPassword.Name = "labelPassword";
            // 
            // textBoxDescription
            // 
            resources.ApplyResources(this.textBoxDescription, "textBoxDescription");
            this.textBoxDescription.Name = "textBoxDescription";
            // 
            // textBoxIP
            // 
            resources.ApplyResources(this.textBoxIP, "textBoxIP");
            this.textBoxIP.Name = "textBoxIP";
            // 
            // textBoxUser
            // 
            resources.ApplyResources(this.textBoxUser, "textBoxUser");
            this.textBoxUser.Name = "textBoxUser";
            // 
            // textBoxPassword
            // 
            resources.ApplyResources(this.textBoxPassword, "textBoxPassword");
            this.textBoxPassword.Name = "textBoxPassword";
            // 
            // textBoxPort
            // 
            resources.ApplyResources(this.textBoxPort, "textBoxPort");
            this.textBoxPort.Name = "textBoxPort";
            // 
            // AddAccountForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.textBoxPort);
            this.Controls.Add(this.textBoxUser);
            this.Controls.Add(this.textBoxIP);
            this.Controls.Add(this.textBoxDescription);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.labelUser);
            this.Controls.Add(this.labelPort);
            this.Controls.Add(this.labelIP);
            this.Controls.Add(this.labelDescription);
            this.Menu = mainMenu1;
            this.Name = "AddAccountForm";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormClosing);
            this.ResumeLayout(false);
        }
		#endregion

        public AddAccountForm(Account account, AddAccountActions action)
        {
            m_account = account;
            m_action = action;
            // This must run before the switch, because it creates the text boxes that the switch
            // fills.
            InitializeComponent();
            switch (action)
            {
                case AddAccountActions.Modify:
                    this.Text = "Modify Account";
                    textBoxDescription.Text = account.Description;
                    textBoxIP.Text = account.IP;
                    textBoxPort.Text = account.Port.ToString();
                    textBoxUser.Text = account.User;
                    textBoxPassword.Text = account.Password;
                    break;
                case AddAccountActions.Add:
                    break;
                default:
                    break;
            }
        }

        private void ClickMenuItemOK(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal form closes it, which runs FormClosing; that handler
            // may still cancel the close.
            DialogResult = DialogResult.OK;
        }

        private void MenuItemCancelClick(object sender, EventArgs e)
        {
            // Close is called explicitly here, and FormClosing returns at once because the result
            // is not OK.
            DialogResult = DialogResult.Cancel;
            Close();
        }


        /// <summary>
        /// This runs on every close, but only a close with OK checks the fields and writes them to
        /// the account; then the dialog stays open until every field validates. Cancel leaves the
        /// account as it was.
        /// </summary>
        private void FormClosing(object sender, CancelEventArgs e)
        {
            if (DialogResult != DialogResult.OK)
            {
                return;
            }
            // Trim makes whitespace-only input fail, but the value stored later is the untrimmed
            // text.
            if (textBoxDescription.Text.Trim() == "")
            {
                MessageBox.Show("Please input description.");
                textBoxDescription.Focus();
                e.Cancel = true;
                return;
            }
            if (textBoxIP.Text.Trim() == "")
            {
                MessageBox.Show("Please input address.");
                textBoxIP.Focus();
                e.Cancel = true;
                return;
            }
            // ushort.Parse throws FormatException for empty or non-numeric text and
            // OverflowException for negatives or values over 65535. Zero parses, so the range
            // check throws the same OverflowException to reject it. For example, "70000" and "0"
            // both show the range message.
            ushort i = 0;
            try
            {
                i = ushort.Parse(textBoxPort.Text);
                if (i<1 || i> 65535)
                    throw new OverflowException();
            }
            catch (FormatException)
            {
                MessageBox.Show("Please input a integer between 1 to 65535.");
                textBoxPort.Focus();
                e.Cancel = true;
                return;
            }
            catch (OverflowException)
            {
                MessageBox.Show("Please input a integer between 1 to 65535.");
                textBoxPort.Focus();
                e.Cancel = true;
                return;
            }
            // User is the last required field; Password is never checked and may be stored empty.
            if (textBoxUser.Text.Trim() == "")
            {
                MessageBox.Show("Please input user name.");
                textBoxUser.Focus();
                e.Cancel = true;
                return;
            }
            // The fields are stored only after the last check, so a failed check, or a Cancel
            // after it, leaves the account as it was.
            m_account.Description = textBoxDescription.Text;
            m_account.IP = textBoxIP.Text;
            m_account.Port = i;
            m_account.User = textBoxUser.Text;
            m_account.Password = textBoxPassword.Text;
        }
	}
}
