/*
 * Checks that AccountBook keeps accounts through a file: saving and loading into a fresh book
 * gives the same accounts in the same order, and loading stops at the first port that does not
 * parse. Each test uses a temporary file and deletes it.
 */
using System.IO;
using Xunit;
using static ixnoZa.DVR.Tests.FormHelper;

namespace ixnoZa.DVR.Tests
{
    public class AccountBookTests
    {
        [Fact]
        public void SavedAccountsLoadBackInOrderWithAllFields()
        {
            string file = Path.GetTempFileName();
            AccountBook book = new AccountBook();
            book.Add(new Account { Description = "Shop", IP = "10.1.2.3", Port = 8000, User = "admin", Password = "" });
            // The password holds an ampersand, a less-than sign and a double quote, which must
            // load back unchanged, and 65535 is the top of the port range.
            book.Add(new Account { Description = "Home", IP = "dvr.example", Port = 65535, User = "guest", Password = "p&<\"w" });
            book.Save(file);

            AccountBook loaded = new AccountBook();
            loaded.Load(file);

            Assert.Equal(2, loaded.Count);
            Assert.Equal(new[] { "Shop", "10.1.2.3", "8000", "admin", "" }, Fields(loaded[0]));
            Assert.Equal(new[] { "Home", "dvr.example", "65535", "guest", "p&<\"w" }, Fields(loaded[1]));
            File.Delete(file);
        }

        [Fact]
        public void UnparsablePortEndsLoadingAfterTheAccountsBeforeIt()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<accounts>"
                + "<account description=\"A\" ip=\"1.2.3.4\" port=\"80\" user=\"u\" password=\"p\"/>"
                + "<account description=\"B\" ip=\"1.2.3.5\" port=\"http\" user=\"u\" password=\"p\"/>"
                + "<account description=\"C\" ip=\"1.2.3.6\" port=\"81\" user=\"u\" password=\"p\"/>"
                + "</accounts>");

            AccountBook book = new AccountBook();
            book.Load(file);

            // Only A is kept, because B's port "http" does not parse and C is never read even
            // though its port is valid.
            Assert.Equal(1, book.Count);
            Assert.Equal("A", book[0].Description);
            File.Delete(file);
        }
    }
}
