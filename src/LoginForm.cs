/*
 * A dialog that keeps a list of DVR accounts and logs in with the one the user selects. The
 * constructor loads the account book from DVRAccounts.xml beside the program, and the list view
 * rows are built in book order, so a selected row index serves directly as a book index. Login
 * saves the book, creates a DVRClient for the chosen account, hooks its completion and error
 * events and queues a login command. Those events arrive on the client's command thread, so each
 * UI change goes through Invoke. The form closes with DialogResult.Yes once an image arrives,
 * leaving the client reachable through the DVRClient property; Exit saves, disconnects and closes
 * with Cancel.
 */
using System;
using System.Windows.Forms;
using System.Net.Sockets;
using System.IO;
using System.Reflection;

namespace ixnoZa.DVR
{
    public class LoginForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private MenuItem menuItemExit;
        private MenuItem menuItemOK;
        private Label labelIP;
        private Label labelPort;
        private Label labelUser;
        private MenuItem menuItemLogin;
        private MenuItem menuItemModify;
        private MenuItem menuItemDelete;
        private MenuItem menuItemAdd;
        private ProgressBar progressBar;
        private Label labelMessage;
        private ListView listViewAccount;
        private Label labelUserCaption;
        private Label labelPortCaption;
        private Label labelIPCaption;
        private AccountBook m_accountBook = new AccountBook();
        private string m_accountBookPath;//帐号帐簿路徑
        private DVRClient m_dvrClient;
        /// <summary>
        /// These delegates are built once in the constructor and passed to Invoke from the client's
        /// event handlers.
        /// </summary>
        private DVRCommandCompletedInvokeDelegate m_delegateInvokeGetImageCompleted;
        private UpdateProgressDelegate m_delegateUpdateProgress;
        private DVRErrorDelegate m_delegateDVRError;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.Windows.Forms.ColumnHeader columnHeaderDescription;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginForm));
            this.menuItemExit = new System.Windows.Forms.MenuItem();
            this.menuItemOK = new System.Windows.Forms.MenuItem();
            this.menuItemLogin = new System.Windows.Forms.MenuItem();
            this.menuItemAdd = new System.Windows.Forms.MenuItem();
            this.menuItemModify = new System.Windows.Forms.MenuItem();
            this.menuItemDelete = new System.Windows.Forms.MenuItem();
            this.labelUserCaption = new System.Windows.Forms.Label();
            this.labelPortCaption = new System.Windows.Forms.Label();
            this.labelIPCaption = new System.Windows.Forms.Label();
            this.labelIP = new System.Windows.Forms.Label();
            this.labelPort = new System.Windows.Forms.Label();
            this.labelUser = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.labelMessage = new System.Windows.Forms.Label();
            this.listViewAccount = new System.Windows.Forms.ListView();
            columnHeaderDescription = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.MainMenu mainMenu = new System.Windows.Forms.MainMenu();
            this.SuspendLayout();
            // 
            // columnHeaderDescription
            // 
            resources.ApplyResources(columnHeaderDescription, "columnHeaderDescription");
            // 
            // mainMenu
            // 
            mainMenu.MenuItems.Add(this.menuItemExit);
            mainMenu.MenuItems.Add(this.menuItemOK);
            // 
            // menuItemExit
            // 
            resources.ApplyResources(this.menuItemExit, "menuItemExit");
            this.menuItemExit.Click += new System.EventHandler(this.MenuItemExitClick);
            // 
            // menuItemOK
            // 
            this.menuItemOK.MenuItems.Add(this.menuItemLogin);
            this.menuItemOK.MenuItems.Add(this.menuItemAdd);
            this.menuItemOK.MenuItems.Add(this.menuItemModify);
            this.menuItemOK.MenuItems.Add(this.menuItemDelete);
            resources.ApplyResources(this.menuItemOK, "menuItemOK");
            // 
            // menuItemLogin
            // 
            resources.ApplyResources(this.menuItemLogin, "menuItemLogin");
            this.menuItemLogin.Click += new System.EventHandler(this.MenuItemLoginClick);
            // 
            // menuItemAdd
            // 
            resources.ApplyResources(this.menuItemAdd, "menuItemAdd");
            this.menuItemAdd.Click += new System.EventHandler(this.MenuItemAddClick);
            // 
            // menuItemModify
            // 
            resources.ApplyResources(this.menuItemModify, "menuItemModify");
            this.menuItemModify.Click += new System.EventHandler(this.MenuItemModifyClick);
            // 
            // menuItemDelete
            // 
            resources.ApplyResources(this.menuItemDelete, "menuItemDelete");
            this.menuItemDelete.Click += new System.EventHandler(this.MenuItemDeleteClick);
            // 
            // labelUserCaption
            // 
            resources.ApplyResources(this.labelUserCaption, "labelUserCaption");
            this.labelUserCaption.Name = "labelUserCaption";
            // 
            // labelPortCaption
            // 
            resources.ApplyResources(this.labelPortCaption, "labelPortCaption");
            this.labelPortCaption.Name = "labelPortCaption";
            // 
            // labelIPCaption
            // 
            resources.ApplyResources(this.labelIPCaption, "labelIPCaption");
            this.labelIPCaption.Name = "labelIPCaption";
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
            // progressBar
            // 
            resources.ApplyResources(this.progressBar, "progressBar");
            this.progressBar.Name = "progressBar";
            // 
            // labelMessage
            // 
            resources.ApplyResources(this.labelMessage, "labelMessage");
            this.labelMessage.Name = "labelMessage";
            // 
            // listViewAccount
            // 
            this.listViewAccount.Columns.Add(columnHeaderDescription);
            this.listViewAccount.FullRowSelect = true;
            this.listViewAccount.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            resources.ApplyResources(this.listViewAccount, "listViewAccount");
            this.listViewAccount.Name = "listViewAccount";
            this.listViewAccount.View = System.Windows.Forms.View.Details;
            this.listViewAccount.SelectedIndexChanged += new System.EventHandler(this.ListViewAccountSelectedIndexChanged);
            // 
            // LoginForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.listViewAccount);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.labelUserCaption);
            this.Controls.Add(this.labelPortCaption);
            this.Controls.Add(this.labelUser);
            this.Controls.Add(this.labelPort);
            this.Controls.Add(this.labelIP);
            this.Controls.Add(this.labelIPCaption);
            this.Menu = mainMenu;
            this.Name = "LoginForm";
            this.Load += new System.EventHandler(this.FormLoad);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormClosing);
            this.ResumeLayout(false);

        }
         public LoginForm()
        {
            m_delegateUpdateProgress = new UpdateProgressDelegate(UpdateProgress);
            m_delegateInvokeGetImageCompleted = new DVRCommandCompletedInvokeDelegate(InvokeGetImageCompleted);
            m_delegateDVRError = new DVRErrorDelegate(InvokeDVRErrorEventHandler); 

            // The file sits in the directory of the executing assembly's first module.
            m_accountBookPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName), "DVRAccounts.xml");
            // The book is loaded before the controls exist; FormLoad fills the list view.
            m_accountBook.Load(m_accountBookPath);

            InitializeComponent();
        }

        public DVRClient DVRClient
        {
            get{return m_dvrClient;}
        }

        private void UpdateAccountList()
        {
            // Rebuilding drops the selection, so the detail labels are cleared and the
            // selection-dependent menu items are disabled.
            listViewAccount.Items.Clear();
            for (int i = 0; i < m_accountBook.Count; i++)
            {
                Account account = m_accountBook[i];
                listViewAccount.Items.Add(new ListViewItem(account.Description));
            }
            labelIP.Text = "";
            labelUser.Text = "";
            labelPort.Text = "";
            UpdateMenuItemState();
        }

        private void UpdateMenuItemState()
        {
            bool bSelected = listViewAccount.SelectedIndices.Count > 0;
            menuItemLogin.Enabled = bSelected;
            menuItemModify.Enabled = bSelected;
            menuItemDelete.Enabled = bSelected;
        }

        private void AddAccount()
        {
            // The dialog fills this new object, which joins the book only when the dialog returns
            // OK; otherwise it is discarded.
            Account oAccount = new Account();
            AddAccountForm addAccountForm = new AddAccountForm(oAccount, AddAccountActions.Add);
            addAccountForm.ShowDialog();
            if(addAccountForm.DialogResult == DialogResult.OK)
            {
                m_accountBook.Add(oAccount);
                UpdateAccountList();
            }
        }

        private void ModifyAccount()
        {
            // The dialog gets the book's own Account object, so nothing is copied back; on OK the
            // list is rebuilt to show a changed description.
            AddAccountForm addAccountForm = new AddAccountForm(m_accountBook[listViewAccount.SelectedIndices[0]], AddAccountActions.Modify);
            addAccountForm.ShowDialog();
            if(addAccountForm.DialogResult == DialogResult.OK)
            {
                UpdateAccountList();
            }
         }

        private void DeleteAccount()
        {
            // A selection is required; the Delete item is enabled only when one exists.
            m_accountBook.Delete(listViewAccount.SelectedIndices[0]);
            UpdateAccountList();
        }

        private void FormLoad(object sender, EventArgs e)
        {
            // With an empty book the add dialog opens at once.
            if (m_accountBook.Count == 0)
            {
                AddAccount();
            }
            else
            {
                UpdateAccountList();
            }
        }

        private void MenuItemExitClick(object sender, EventArgs e)
        {
            // Account changes are written to disk only here and at login.
            m_accountBook.Save(m_accountBookPath);
            if(m_dvrClient != null)
            {
                // Handlers are unhooked after disconnecting so the closing form no longer receives
                // this client's events.
                m_dvrClient.DVRCommandDisconnect();
                m_dvrClient.DVRCommandCompleted -= new DVRClient.DVRCommandCompletedEventHandler(DVRCommandCompletedEventHandler);
                m_dvrClient.DVRError -= new DVRClient.DVRErrorEventHandler(DVRErrorEventHandler);
            }
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void MenuItemLoginClick(object sender, EventArgs e)
        {
            // Saving first keeps book changes even if the login never finishes.
            m_accountBook.Save(m_accountBookPath);
            Account account = m_accountBook[listViewAccount.SelectedIndices[0]];
            m_dvrClient = new DVRClient(account);
            m_dvrClient.DVRCommandCompleted += new DVRClient.DVRCommandCompletedEventHandler(DVRCommandCompletedEventHandler);
            m_dvrClient.DVRError += new DVRClient.DVRErrorEventHandler(DVRErrorEventHandler);
            m_dvrClient.StartCommandQueue();
            // The bar runs in steps: 1 connecting, 2 status, 3 quality, 4 channel, 5 connected,
            // and 0 after a failure.
            progressBar.Maximum = 5;
            progressBar.Value = 1;
            labelMessage.Text = "Connecting...";
            // The menu stays disabled while commands are queued; only an error, a refused login or
            // a first image request that brings no picture turns it back on.
            menuItemOK.Enabled = false;
            // Only login is queued here; DVRCommandCompletedEventHandler queues each later command
            // as earlier ones complete.
            m_dvrClient.AddToCommandQueue(new DVRClient.DVRCommandMethod(m_dvrClient.DVRCommandLogin));
        }

        private void MenuItemAddClick(object sender, EventArgs e)
        {
            AddAccount();
        }

        private void MenuItemModifyClick(object sender, EventArgs e)
        {
            ModifyAccount();
        }

        private void MenuItemDeleteClick(object sender, EventArgs e)
        {
            DeleteAccount();
        }

        private void ListViewAccountSelectedIndexChanged(object sender, EventArgs e)
        {
            // Labels are cleared first, so they stay blank when nothing is selected.
            labelIP.Text = "";
            labelUser.Text = "";
            labelPort.Text = "";

            if (listViewAccount.SelectedIndices.Count > 0)
            {
                Account account = m_accountBook[listViewAccount.SelectedIndices[0]];
                labelIP.Text = account.IP;
                labelUser.Text = account.User;
                labelPort.Text = account.Port.ToString();
            }
            UpdateMenuItemState();
        }
        void DVRCommandCompletedEventHandler(object sender, DVRCommandArgs e)
        {
            switch(e.Command)
            {
                case DVRCommands.Login:
                    // GetStatus and then GetImage are queued with channel 1 as the mode;
                    // GetQuality and SetChannelMode are not queued in this form, and their cases
                    // only move the bar when the client reports them.
                    if (m_dvrClient.IsConnected)
                    {
                        m_dvrClient.AddToCommandQueue(new DVRClient.DVRCommandMethod(m_dvrClient.DVRCommandGetStatus));
                        m_dvrClient.ChannelMode = DVRChannelModes.Channel1;
                        m_dvrClient.AddToCommandQueue(new DVRClient.DVRCommandMethod(m_dvrClient.DVRCommandGetImage));
                    }
                    else
                    {
                        // Marshalled like the other branches, and the menu is turned on again so
                        // that the user can retry or exit.
                        this.Invoke(new MethodInvoker(delegate { labelMessage.Text = "Wrong password."; }));
                        this.Invoke(m_delegateDVRError);
                    }
                    break;
                case DVRCommands.GetStatus:
                    this.Invoke(m_delegateUpdateProgress, 2, "Get quality setting...");
                    break;
                case DVRCommands.GetQuality:
                    this.Invoke(m_delegateUpdateProgress, 3, "Set active channel...");
                    break;
                case DVRCommands.SetChannelMode:
                    this.Invoke(m_delegateUpdateProgress, 4, "Get captured image...");
                    break;
                case DVRCommands.GetImage:
                    // Image is read from the client once GetImage completes.
                    if (m_dvrClient.Image == null)
                    {
                        // No picture came, as when the recorder refuses the password, so there is
                        // no login. Disconnect ends this client's command thread; it is called last,
                        // because on that thread it ends this handler too.
                        this.Invoke(m_delegateUpdateProgress, 0, "Wrong password.");
                        this.Invoke(m_delegateDVRError);
                        ((DVRClient)sender).DVRCommandDisconnect();
                        break;
                    }
                    // Progress reaches 5 before the form closes.
                    this.Invoke(m_delegateUpdateProgress, 5, "Connected.");
                    this.Invoke(m_delegateInvokeGetImageCompleted);
                    break;
            }
        }

        void DVRErrorEventHandler(object sender, DVRErrorArgs e)
        {
            // Any client error resets the bar to 0 and re-enables the menu; the client itself is
            // not disconnected here.
            this.Invoke(m_delegateUpdateProgress, 0, "Can't connect to server.");
            this.Invoke(m_delegateDVRError);
        }

        delegate void DVRCommandCompletedInvokeDelegate();
        /// <summary>
        /// Runs on the UI thread through Invoke; the handlers are removed before closing so the
        /// connected client, which the caller takes from the DVRClient property, no longer calls
        /// into this form.
        /// </summary>
        void InvokeGetImageCompleted()
        {
            this.m_dvrClient.DVRCommandCompleted -= new DVRClient.DVRCommandCompletedEventHandler(DVRCommandCompletedEventHandler);
            this.m_dvrClient.DVRError -= new DVRClient.DVRErrorEventHandler(DVRErrorEventHandler);
            DialogResult = DialogResult.Yes;
            Close();
        }
        delegate void UpdateProgressDelegate(int progress, string message);
        void UpdateProgress(int progress, string message)
        {
            // Value must lie between 0 and Maximum, which MenuItemLoginClick sets to 5.
            progressBar.Value = progress;
            labelMessage.Text = message;
        }

        delegate void DVRErrorDelegate();
        void InvokeDVRErrorEventHandler()
        {
            // Turning the menu back on lets the user pick another account, retry or exit.
            menuItemOK.Enabled = true;
        }

        void FormClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

    }
}
