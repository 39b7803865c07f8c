using System.IO;
using Xunit;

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
            book.Add(new Account { Description = "Home", IP = "dvr.example", Port = 65535, User = "guest", Password = "p&<\"w" });
            book.Save(file);

            AccountBook loaded = new AccountBook();
            loaded.Load(file);

            Assert.Equal(2, loaded.Count);
            Assert.Equal(new[] { "Shop", "10.1.2.3", "8000", "admin", "" },
                new[] { loaded[0].Description, loaded[0].IP, loaded[0].Port.ToString(), loaded[0].User, loaded[0].Password });
            Assert.Equal(new[] { "Home", "dvr.example", "65535", "guest", "p&<\"w" },
                new[] { loaded[1].Description, loaded[1].IP, loaded[1].Port.ToString(), loaded[1].User, loaded[1].Password });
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

            Assert.Equal(1, book.Count);
            Assert.Equal("A", book[0].Description);
            File.Delete(file);
        }
    }
}
