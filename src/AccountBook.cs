/*
 * Keeps an in-memory list of DVR login accounts and stores it as XML, with one account element per
 * entry carrying description, ip, port, user and password attributes. Load appends every account
 * element it finds to the list, so calling it twice duplicates entries; Save writes the whole list
 * under an accounts root. Count, the indexer, Add and Delete all act on the same list by position,
 * so an index follows file order and then order of addition.
 */
using System;
using System.Collections.Generic;
using System.Xml;
namespace ixnoZa.DVR
{
    public class AccountBook
    {
        List<Account> m_accountList = new List<Account>();

        public void Load(string file)
        {
            XmlReader reader = null;
            // A missing or malformed file raises an exception that the empty catch absorbs, so
            // Load keeps whatever accounts were read before the failure, possibly none.
            try
            {
                reader = XmlReader.Create(file);
                while (true)
                {
                    // ReadToFollowing finds account elements at any depth in document order and
                    // returns false at the end of the file, which ends the loop.
                    if (reader.ReadToFollowing("account") == false) break;
                    // ushort.Parse throws on a missing port attribute or one outside 0 to 65535,
                    // which stops loading at this entry.
                    Account account = new Account
                    {
                        Description = reader.GetAttribute("description"),
                        IP = reader.GetAttribute("ip"),
                        Port = ushort.Parse(reader.GetAttribute("port")),
                        User = reader.GetAttribute("user"),
                        Password = reader.GetAttribute("password")
                    };
                    m_accountList.Add(account);
                }
            }
            catch(Exception){}
            finally
            {
                // The file is closed here on a failed read too.
                if (reader != null) reader.Close();
            }
        }

        public void Save(string file)
        {
            try
            {
                // Create replaces any existing file, and each exception is swallowed below.
                XmlWriter writer = XmlWriter.Create(file);
                writer.WriteStartDocument();
                writer.WriteStartElement("accounts");
                for (int i = 0; i < Count; i++)
                {
                    Account account = m_accountList[i];
                    writer.WriteStartElement("account");
                    writer.WriteAttributeString("description", account.Description);
                    writer.WriteAttributeString("ip", account.IP);
                    // XmlConvert writes the port as plain digits, so 8000 becomes "8000", which
                    // Load reads back with ushort.Parse.
                    writer.WriteAttributeString("port", XmlConvert.ToString(account.Port));
                    writer.WriteAttributeString("user", account.User);
                    writer.WriteAttributeString("password", account.Password);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteEndDocument();
                // Close flushes the buffered XML to the file.
                writer.Close();
            }
            catch(Exception){}
        }

        public Int32 Count
        {
            get { return m_accountList.Count; }
        }

        public Account this[int index]
        {
            get{return m_accountList[index];}
        }

        public void Add(Account account)
        {
            m_accountList.Add(account);
        }

        public void Delete(int index)
        {
            // RemoveAt shifts every later account down one place, so views indexed by position
            // must be rebuilt.
            m_accountList.RemoveAt(index);
        }

   }
}
