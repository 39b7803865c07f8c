/*
 * Holds one viewer connection's settings: description, address text, port, user name and password.
 * AddAccountForm writes into it in place after a validated OK. DVRClient reads IP when it is
 * constructed, Port for quality and channel requests, and User and Password at login.
 */
namespace ixnoZa.DVR
{
    /// <summary>
    /// Account for viewer.
    /// </summary>
    public class Account
    {
        #region member variables
        private string m_description;
        private string m_ip;
        private ushort m_port;
        private string m_user;
        private string m_password;
        #endregion

        #region getter and setter
        public string Description
        {
            get { return m_description; }
            set { m_description = value; }
        }

        public string IP
        {
            get { return m_ip; }
            set { m_ip = value; }
        }

        public ushort Port
        {
            get { return m_port; }
            set { m_port = value; }
        }

        public string User
        {
            get { return m_user; }
            set { m_user = value; }
        }

        public string Password
        {
            get { return m_password; }
            set { m_password = value; }
        }
        #endregion
    }

}
