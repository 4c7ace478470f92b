/*
 * Tests the SQLite storage of pairings and messages. Each test gets its own database: NewDb points
 * XDG_CONFIG_HOME at a fresh temp folder, and the DatabaseWrapper constructor creates
 * pushdata.sqlite there. The variable is process-wide, so the assembly attribute above turns off
 * parallel test runs, which could otherwise swap one test's folder under another. Each test stores
 * data through the wrapper's insert, update and delete calls. It then checks what the read calls
 * give back.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Send2Phone.Model;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Send2Phone.Tests
{
    public class DatabaseWrapperTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test and calls Dispose afterwards, so every test
        /// gets its own folder name, which is deleted recursively at the end.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "s2p-" + Guid.NewGuid().ToString("N"));

        // A fresh database in its own temp dir: ApplicationData follows XDG_CONFIG_HOME on Linux.
        private DatabaseWrapper NewDb()
        {
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
            var db = new DatabaseWrapper();
            // Checks that the constructor created the database file under the redirected folder.
            Assert.True(File.Exists(Path.Combine(dir, "pushdata.sqlite")));
            return db;
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private static Phone NewPhone(string n)
        {
            // For n = "1" this gives id "id1", computer "pc1" and phone "ph1"; "ph1" is the
            // phoneId that NewMessage is given to tie a message to this pairing.
            return new Phone("id" + n, "pc" + n, "ph" + n, "Computer " + n, "Phone " + n, "2024-01-0" + n, new ObservableCollection<Message>());
        }

        private static Message NewMessage(string id, string phoneId)
        {
            // The second argument comes back as senderName. OwnMessage is true and Progress is 42,
            // so the round trip can check a bool and an int as well as the strings.
            return new Message(id, phoneId, "text " + id, "http://url/" + id, "/path/" + id, "12:00 " + id, true, "image/png", 42);
        }

        [Fact]
        public void Pairing_IsStoredAndReadBackWithItsMessages()
        {
            var db = NewDb();
            db.InsertRegistration(NewPhone("1"));
            db.InsertMessage(NewMessage("m1", "ph1"));

            // readRegistrations also fills each phone's Entries with its stored messages, which is
            // why m1 shows up there.
            var p = Assert.Single(db.readRegistrations());
            Assert.Equal(new[] { "id1", "pc1", "ph1", "Computer 1", "Phone 1", "2024-01-01" },
                new[] { p.id, p.computer_id, p.phone_id, p.ComputerName, p.PhoneName, p.date });
            Assert.Equal("m1", Assert.Single(p.Entries).id);
        }

        [Fact]
        public void Rename_ChangesOnlyThatRowsNames_AndDelete_RemovesOnlyThatPairing()
        {
            var db = NewDb();
            db.InsertRegistration(NewPhone("1"));
            db.InsertRegistration(NewPhone("2"));

            var renamed = NewPhone("1");
            renamed.ComputerName = "New PC";
            renamed.PhoneName = "New Phone";
            // The update is given a new object that matches the first pairing in every value but
            // the two names; the assertions show the ids and date are kept.
            db.UpdateRegistration(renamed);

            var phones = db.readRegistrations();
            var p1 = phones.Single(p => p.id == "id1");
            var p2 = phones.Single(p => p.id == "id2");
            Assert.Equal(new[] { "pc1", "ph1", "New PC", "New Phone", "2024-01-01" },
                new[] { p1.computer_id, p1.phone_id, p1.ComputerName, p1.PhoneName, p1.date });
            Assert.Equal(new[] { "Computer 2", "Phone 2" }, new[] { p2.ComputerName, p2.PhoneName });

            // Deletes through a fresh object with the same values, so the row is found by stored
            // values, not by object identity.
            db.DeleteRegistration(NewPhone("1"));
            Assert.Equal("id2", Assert.Single(db.readRegistrations()).id);
        }

        [Fact]
        public void Message_RoundTripsEveryColumn_UpdateChangesOnlyTimeAndProgress_DeleteRemovesIt()
        {
            var db = NewDb();
            db.InsertRegistration(NewPhone("1"));
            db.InsertMessage(NewMessage("m1", "ph1"));

            var m = Assert.Single(db.readMessages("ph1"));
            Assert.Equal(new[] { "m1", "ph1", "text m1", "http://url/m1", "/path/m1", "12:00 m1", "image/png" },
                new[] { m.id, m.senderName, m.Msg, m.url, m.Path, m.Timestamp, m.Type });
            Assert.True(m.OwnMessage);
            Assert.Equal(42, m.Progress);

            // Only id and phoneId match the stored row; every other field differs, so the asserts
            // show which columns UpdateMessage writes.
            var changed = new Message("m1", "ph1", "other text", "http://other", "/other", "13:30", false, "message/msg", Message.LOADED);
            db.UpdateMessage(changed);
            m = Assert.Single(db.readMessages("ph1"));
            Assert.Equal(new[] { "text m1", "http://url/m1", "/path/m1", "13:30", "image/png" },
                new[] { m.Msg, m.url, m.Path, m.Timestamp, m.Type });
            Assert.True(m.OwnMessage);
            Assert.Equal(Message.LOADED, m.Progress);

            db.DeleteMessage(changed);
            Assert.Empty(db.readMessages("ph1"));
        }

        [Fact]
        public void Messages_BelongToTheirPairedPhone_DeleteChatKeepsOtherPhones()
        {
            var db = NewDb();
            db.InsertRegistration(NewPhone("1"));
            db.InsertRegistration(NewPhone("2"));
            db.InsertMessage(NewMessage("m1", "ph1"));
            db.InsertMessage(NewMessage("m2", "ph2"));
            // No registration has the phone id "unpaired"; the insert still goes through, but the
            // next line shows readMessages gives nothing back for it.
            db.InsertMessage(NewMessage("m3", "unpaired"));

            Assert.Empty(db.readMessages("unpaired"));

            db.DeleteChat(NewPhone("1"));
            Assert.Empty(db.readMessages("ph1"));
            Assert.Equal("m2", Assert.Single(db.readMessages("ph2")).id);
        }
    }
}
