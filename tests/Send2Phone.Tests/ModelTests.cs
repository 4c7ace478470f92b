/*
 * Checks three model rules: the relay Task JSON format, how Message reads its Progress and Type,
 * and AES256Encryptor's round trip with a registration id as the key. The Task test parses
 * snake_case JSON and then writes it back out.
 */
using System;
using Newtonsoft.Json;
using Send2Phone.Helper;
using Send2Phone.Model;
using Xunit;
using RelayTask = Send2Phone.Model.Task;

namespace Send2Phone.Tests
{
    public class ModelTests
    {
        [Fact]
        public void Task_ReadsAndWritesRelayJson()
        {
            string json = "{\"id\":\"1\",\"from\":\"ph1\",\"to\":\"pc1\",\"computer_id\":\"pc1\",\"phone_id\":\"ph1\","
                + "\"type\":\"MESSAGE\",\"time\":\"12:00\",\"message\":\"hi\",\"message_id\":\"m1\",\"url\":\"http://u\"}";

            var task = JsonConvert.DeserializeObject<RelayTask>(json);
            // The type arrives as the string "MESSAGE" and is read into the enum by its name.
            Assert.Equal(RelayTask.Type.MESSAGE, task.type);
            Assert.Equal(new[] { "ph1", "pc1", "hi", "m1", "http://u" },
                new[] { task.phone_id, task.computer_id, task.message, task.message_id, task.url });

            string back = JsonConvert.SerializeObject(task);
            // Json.NET writes enums as numbers unless told otherwise, so this shows the Task model
            // writes type by its name.
            Assert.Contains("\"type\":\"MESSAGE\"", back);
            Assert.Contains("\"message_id\":\"m1\"", back);
            Assert.Contains("\"phone_id\":\"ph1\"", back);
        }

        [Fact]
        public void Message_ProgressAndTypeRules()
        {
            // A socket error resets Progress to 0; the reconnect retries what equals NOT_LOADED.
            Assert.Equal(0, Message.NOT_LOADED);

            // Progress 99 is not LOADED, so Transmitted is false until Progress is set to LOADED.
            // Type "message/msg" counts as a message, "message/www" counts as a link, and
            // "image/png" counts as neither.
            var m = new Message("m1", "ph1", "hi", "", "", "12:00", true, "message/msg", 99);
            Assert.False(m.Transmitted);
            m.Progress = Message.LOADED;
            Assert.True(m.Transmitted);
            Assert.True(m.IsMessage);
            Assert.False(m.IsLink);

            m.Type = "message/www";
            Assert.True(m.IsLink);
            Assert.False(m.IsMessage);

            m.Type = "image/png";
            Assert.False(m.IsLink);
            Assert.False(m.IsMessage);
        }

        [Fact]
        public void Aes_RoundTripsWithTheRegistrationId_AndAnotherKeyDoesNotGiveTheTextBack()
        {
            string sent = AES256Encryptor.Encrypt("hello phone", "reg-1");
            Assert.NotEqual("hello phone", sent);
            Assert.Equal("hello phone", AES256Encryptor.Decrypt(sent, "reg-1"));

            // A wrong key may throw CryptographicException or return garbled text; both are
            // counted as not giving the text back.
            string other;
            try { other = AES256Encryptor.Decrypt(sent, "reg-2"); }
            catch (System.Security.Cryptography.CryptographicException) { other = null; }
            Assert.NotEqual("hello phone", other);
        }
    }
}
