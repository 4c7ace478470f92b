/*
 * Stores phone registrations and their chat messages in a SQLite file in the user's
 * application-data folder, and mirrors each registration into Explorer's file context menu through
 * the Windows registry. The constructor opens one connection, and every method reuses it for the
 * object's lifetime. The constructor creates the file and both tables only when the file is
 * missing. A message belongs to a phone when text_entries.sender_name holds that phone's phone_id:
 * readRegistrations uses this link to load each phone with its chat, and DeleteChat uses it to
 * clear one. Registry edits run inside empty catch blocks, so their failures never reach the
 * caller.
 */
using System;
using System.Collections.ObjectModel;
using System.Data.SQLite;
using System.Linq;
using System.Text;

namespace Send2Phone.Model
{
    public class DatabaseWrapper
    {
        /// <summary>
        /// Single connection shared by every query below; it is opened in the constructor and held
        /// open for the object's lifetime.
        /// </summary>
        private SQLiteConnection conn;
        private string fullPath;
        public enum DBActions { InsertRegistration }

        public DatabaseWrapper() 
        {
            fullPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "pushdata.sqlite");

            // The schema is built only on the run that creates the file. An existing file is
            // expected to hold both tables already, so changes in InitInfrastructure never reach
            // databases that already exist.
            if (!System.IO.File.Exists(fullPath))
            {
                SQLiteConnection.CreateFile(fullPath);
                conn = new SQLiteConnection(string.Format("Data Source={0};Version=3;", fullPath));
                conn.Open();
                InitInfrastructure();
            }
            else
            {
                conn = new SQLiteConnection(string.Format("Data Source={0};Version=3;", fullPath));
                conn.Open();
            }

          }

        /// <summary>
        /// Turns any value into text for a string parameter: null becomes "", as does an object
        /// whose ToString returns null, while an int id 42 becomes "42".
        /// </summary>
        private static string AsText(object value)
        {
            return value == null ? "" : (value.ToString() ?? "");
        }

        internal void UpdateRegistration(Phone newPhone)
        {
            // Only the two display names change. The row must match id, computer_id and phone_id
            // together, so a Phone whose ids differ from the stored row updates nothing.
            string sel = "update registration_entries set computer_name=@computer_name, phone_name=@phone_name where computer_id=@computer_id AND phone_id=@phone_id AND id=@id";
            SQLiteCommand command = new SQLiteCommand(sel, conn);
            command.Parameters.Add("@computer_name", System.Data.DbType.String).Value = AsText(newPhone.ComputerName);
            command.Parameters.Add("@phone_name", System.Data.DbType.String).Value = AsText(newPhone.PhoneName);
            command.Parameters.Add("@computer_id", System.Data.DbType.String).Value = AsText(newPhone.computer_id);
            command.Parameters.Add("@phone_id", System.Data.DbType.String).Value = AsText(newPhone.phone_id);
            command.Parameters.Add("@id", System.Data.DbType.String).Value = AsText(newPhone.id);
            command.ExecuteNonQuery();
        }
        
        internal void DeleteMessage(Message parameter)
        {
            // Removes every message row whose id matches; ids are bound and compared as text.
            string sel = "DELETE FROM text_entries WHERE id = @id";
            SQLiteCommand command = new SQLiteCommand(sel, conn);
            command.Parameters.Add("@id", System.Data.DbType.String).Value = AsText(parameter.id);
            command.ExecuteNonQuery();
        }
        
        /// <summary>
        /// Creates both tables on a new file. Each has an _id INT primary key that the inserts
        /// never set, followed by the columns the readers fetch by position, so the column order
        /// here fixes the indices used in readRegistrations and readMessages.
        /// </summary>
        private void InitInfrastructure()
        {
            // create registration table
            string create_cmd = "CREATE TABLE registration_entries (_id INT PRIMARY KEY, id TEXT, computer_id TEXT, phone_id TEXT, computer_name TEXT, phone_name TEXT, registration_date TEXT)";

            // create text data table
            string create_cmd2 = "CREATE TABLE text_entries (_id INT PRIMARY KEY, id TEXT, sender_name TEXT, text TEXT, text_date TEXT, data_url TEXT, data_path TEXT,own_data INT, type TEXT,  progress TEXT )";

            SQLiteCommand command = new SQLiteCommand(create_cmd, conn);
            command.ExecuteNonQuery();

            SQLiteCommand command2 = new SQLiteCommand(create_cmd2, conn);
            command2.ExecuteNonQuery();

        }

        /// <summary>
        /// The database row is written first and outside the try, so a database error propagates to
        /// the caller. A registry failure afterwards is swallowed and leaves the row without a menu
        /// entry.
        /// </summary>
        internal void InsertRegistration(Phone phone)
        {
            // insert registration
            string insert_cmd = "insert into registration_entries (id, computer_id, phone_id, computer_name, phone_name, registration_date) values(@id, @computer_id, @phone_id, @computer_name, @phone_name, @registration_date)";
            SQLiteCommand insert = new SQLiteCommand(insert_cmd, conn);
            insert.Parameters.Add("@id", System.Data.DbType.String).Value = AsText(phone.id);
            insert.Parameters.Add("@computer_id", System.Data.DbType.String).Value = AsText(phone.computer_id);
            insert.Parameters.Add("@phone_id", System.Data.DbType.String).Value = AsText(phone.phone_id);
            insert.Parameters.Add("@computer_name", System.Data.DbType.String).Value = AsText(phone.ComputerName);
            insert.Parameters.Add("@phone_name", System.Data.DbType.String).Value = AsText(phone.PhoneName);
            insert.Parameters.Add("@registration_date", System.Data.DbType.String).Value = AsText(phone.date);
            insert.ExecuteNonQuery();

            try
            {
                // make program visable int the explorer context menu
                Microsoft.Win32.RegistryKey explorerKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\CommandStore\shell\", true);
                // Registers a command verb named Send2Phone.<phone_id>, with the phone name as
                // menu text. Its command runs this executable with the clicked file (%1) and the
                // phone_id as arguments, e.g. phone_id p1 gives "...Send2Phone.exe" "%1" "p1".
                explorerKey.CreateSubKey("Send2Phone." + phone.phone_id);
                explorerKey = explorerKey.OpenSubKey("Send2Phone." + phone.phone_id, true);
                explorerKey.SetValue("MUIVerb", phone.PhoneName);
                explorerKey.SetValue("Icon", AppDomain.CurrentDomain.BaseDirectory + "mobile_phone.ico");
                explorerKey.CreateSubKey("command");
                explorerKey = explorerKey.OpenSubKey("command", true);
                string explorerValue = "\"" + AppDomain.CurrentDomain.BaseDirectory + "Send2Phone.exe\" \"%1\" \"" + phone.phone_id + "\"";
                explorerKey.SetValue("", explorerValue);

                // cenforce the entry in explorer context menu
                Microsoft.Win32.RegistryKey cascadeMenuKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Classes\*\Shell\CascadeMenu\", true);
                // Appends the verb to the cascade menu's semicolon-separated SubCommands list, so
                // "A" becomes "A;Send2Phone.p1". If the value is absent, GetValue returns null and
                // the result is ";Send2Phone.p1".
                cascadeMenuKey.SetValue("SubCommands", cascadeMenuKey.GetValue("SubCommands") + ";Send2Phone." + phone.phone_id);
            }
            catch { }
         }

        internal void DeleteRegistration(Phone phone)
        {
            // All steps share one try, so a throwing step silently skips the ones after it; for
            // example, a failed row delete leaves the registry untouched. The phone's messages
            // stay in text_entries; DeleteChat removes them.
            try
            {
                // delete registration
                string command_text = "DELETE FROM registration_entries WHERE id = @id";
                SQLiteCommand command = new SQLiteCommand(command_text, conn);
                command.Parameters.Add("@id", System.Data.DbType.String).Value = AsText(phone.id);
                command.ExecuteNonQuery();

                // delete context menu entry
                Microsoft.Win32.RegistryKey explorerKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\CommandStore\shell\", true);
                explorerKey.DeleteSubKeyTree("Send2Phone." + phone.phone_id);

                // delete explorer entry
                Microsoft.Win32.RegistryKey cascadeMenuKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Classes\*\Shell\CascadeMenu\", true);
                string s = (string)cascadeMenuKey.GetValue("SubCommands");
                // Strips the ";Send2Phone.<phone_id>" piece that InsertRegistration appended,
                // turning "A;Send2Phone.p1" back into "A"; Replace removes every occurrence.
                s = s.Replace(";Send2Phone." + phone.phone_id, "");
                cascadeMenuKey.SetValue("SubCommands", s);
            }
            catch { }
        }

        internal ObservableCollection<Phone> readRegistrations()
        {
            // Columns are read by position in creation order: 1 id, 2 computer_id, 3 phone_id, 4
            // computer_name, 5 phone_name, 6 registration_date. Column 0 (_id) is skipped.
            string sel = "select * from registration_entries";
            using SQLiteCommand command = new SQLiteCommand(sel, conn);
            using SQLiteDataReader reader = command.ExecuteReader();

            ObservableCollection<Phone> phones = new ObservableCollection<Phone>();
            
            while (reader.Read())
            {
                // Each phone's chat is loaded by its phone_id (column 3) with a second query on
                // the same connection while this reader is still open.
                Phone phone = new Phone(
                    reader.GetString(1),
                    reader.GetString(2),
                    reader.GetString(3),
                    reader.GetString(4),
                    reader.GetString(5),
                    reader.GetString(6),
                readMessages(reader.GetString(3)));


                phones.Add(phone);
            }

            return phones;
        }

        internal void InsertMessage(Message msg)
        {

            // insert data row

            using (SQLiteCommand command = new SQLiteCommand("insert into text_entries (id, sender_name, text, text_date, data_url, data_path,own_data, type,  progress) values(@id, @sender_name, @text, @text_date, @data_url, @data_path,@own_data, @type,  @progress)", conn))
            {
                // Values are bound as they are, without AsText. own_data goes in as an integer and
                // progress as its text form, which readMessages turns back with int.Parse.
                command.Parameters.Add("@id", System.Data.DbType.String).Value = msg.id;
                command.Parameters.Add("@sender_name", System.Data.DbType.String).Value = msg.senderName;
                command.Parameters.Add("@text", System.Data.DbType.String).Value = msg.Msg;
                command.Parameters.Add("@text_date", System.Data.DbType.String).Value = msg.Timestamp;
                command.Parameters.Add("@data_url", System.Data.DbType.String).Value = msg.url;
                command.Parameters.Add("@data_path", System.Data.DbType.String).Value = msg.Path;
                command.Parameters.Add("@own_data", System.Data.DbType.Int32).Value = msg.OwnMessage;
                command.Parameters.Add("@type", System.Data.DbType.String).Value = msg.Type;
                command.Parameters.Add("@progress", System.Data.DbType.String).Value = msg.Progress.ToString();
                command.ExecuteNonQuery();
            }
            
        }

        internal void UpdateMessage(Message msg)
        {
            // Only the timestamp and progress of an existing message change, matched by id; every
            // other field keeps its inserted value.
            string sel = "update text_entries set text_date=@text_date, progress=@progress where id=@id";
            SQLiteCommand command = new SQLiteCommand(sel, conn);
            command.Parameters.Add("@text_date", System.Data.DbType.String).Value = AsText(msg.Timestamp);
            command.Parameters.Add("@progress", System.Data.DbType.String).Value = msg.Progress.ToString();
            command.Parameters.Add("@id", System.Data.DbType.String).Value = AsText(msg.id);
            command.ExecuteNonQuery();
        }

        internal ObservableCollection<Message> readMessages(string phone_id)
        {
            // The join keeps only messages whose sender_name equals a registered phone_id. SELECT
            // * puts the text_entries columns first, so indices 0 to 9 below are that table's
            // columns in creation order, and the joined registration columns are never read.
            string sel = "SELECT * " +
                "FROM text_entries " +
                "INNER JOIN registration_entries ON registration_entries.phone_id = text_entries.sender_name " +
                "WHERE text_entries.sender_name = @phone_id";

            using SQLiteCommand command = new SQLiteCommand(sel, conn);
            command.Parameters.Add("@phone_id", System.Data.DbType.String).Value = AsText(phone_id);
            using SQLiteDataReader reader = command.ExecuteReader();

            ObservableCollection<Message> lst = new ObservableCollection<Message>();

            while (reader.Read())
            {
                // The argument order differs from the column order, since text_date (4) is passed
                // after url (5) and path (6). own_data gives true only when it equals 1, and the
                // progress column must hold integer text for int.Parse.
                Message msg = new Message(
                    reader.GetString(1), // id
                    reader.GetString(2), // sender name
                    reader.GetString(3), // text
                    reader.GetString(5), // url
                    reader.GetString(6), // path
                    reader.GetString(4), // time stamp
                    (int)reader.GetValue(7) == 1, // own message (0,1)
                    reader.GetString(8), // type (Text, Media)
                    int.Parse(reader.GetString(9)) // progress
                );

                lst.Add(msg);

            }
            return lst;

        }
        
        /// <summary>
        /// Removes every message stored under the phone's phone_id, the same key readMessages
        /// filters on. Errors are swallowed, so the caller cannot tell whether any rows were
        /// removed.
        /// </summary>
        internal void DeleteChat(Phone toDelete)
        {
            try
            {
                string command_text = "delete from text_entries where sender_name = @sender_name";
                SQLiteCommand command = new SQLiteCommand(command_text, conn);
                command.Parameters.Add("@sender_name", System.Data.DbType.String).Value = AsText(toDelete.phone_id);
                command.ExecuteNonQuery();
            }
            catch {}
        }
    }
}
