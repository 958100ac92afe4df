/*
 * Tests the SMTP mail sender, the parsing of address lists, the generic queue manager on MSMQ
 * private queues, and MultiUrlWebClient downloads. The mail and download tests talk to Python
 * servers that LocalServer starts on fixed local ports; each is disposed at the end of its using
 * block. Every queue test builds its path from a new GUID, so no test sees messages left by
 * another run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Messaging;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Threading;
using Quasaren.Core.Messaging.Manager;
using Quasaren.Core.Messaging.Models.Args;
using Quasaren.Core.Net;
using Quasaren.Core.Net.Mail.Manager;
using Quasaren.Core.Net.Mail.Models.Args;
using Quasaren.Core.Net.Mail.Models.Entities;
using Xunit;
using MailMessageEntity = Quasaren.Core.Net.Mail.Models.Entities.BaseMessageEntity;

namespace Quasaren.Core.Tests
{
    public class MessagingTests : TestBase
    {
        [Fact]
        public void AMailWithEveryPartReachesTheSmtpServer()
        {
            var mail = new MailMessageEntity
            {
                From = new BaseMailAddressEntity("shop@example.org") { DisplayName = "Shop" },
                To = BaseMailAddressEntityList.ConvertStringToBaseMailAddressEntityList("ann@example.org; bob@example.org;"),
                CC = BaseMailAddressEntityList.ConvertStringToBaseMailAddressEntityList("carl@example.org"),
                Bcc = BaseMailAddressEntityList.ConvertStringToBaseMailAddressEntityList("hidden@example.org"),
                Subject = "Votre commande",
                Body = "<b>Merci</b>",
                IsBodyHtml = true,
                Priority = MailPriority.High,
            };
            // The attachment is read from memory.
            mail.Attachements.Add(new Attachment(new MemoryStream(Encoding.UTF8.GetBytes("line 1")), "order.txt", "text/plain"));

            using (var server = LocalServer.Smtp(2526))
            {
                // Port 2526 matches the smtpd server above. WaitForMessages returns its printed
                // output once one "END MESSAGE" line appears, or whatever was printed after 10
                // seconds.
                new BaseSmtpClientManager("127.0.0.1", 2526).Send(new SendBaseMessageEntityArg(mail));
                string received = server.WaitForMessages(1);

                Assert.Contains("From: \"Shop\" <shop@example.org>", received);
                Assert.Contains("To: ann@example.org, bob@example.org", received);
                Assert.Contains("Cc: carl@example.org", received);
                // The server prints "RCPT TO" and then the recipient list as a Python list of
                // quoted strings, so the second line of output holds the envelope recipients. Bcc
                // must appear there.
                Assert.Contains("'hidden@example.org'", received.Split('\n')[1]);
                // Splitting on the address gives one more piece than it has occurrences. Expecting
                // exactly one occurrence means the Bcc address is in the envelope but in no
                // header.
                Assert.Equal(1, received.Split(new[] { "hidden@example.org" }, StringSplitOptions.None).Length - 1);
                // MailPriority.High is written as X-Priority 1.
                Assert.Contains("X-Priority: 1", received);
                Assert.Contains("order.txt", received);
                // IsBodyHtml gives the body a text/html part.
                Assert.Contains("text/html", received);
            }
        }

        [Fact]
        public void AddressListsParseAndWriteBack()
        {
            // The blank between two semicolons becomes an entry with an empty FullAddress, while
            // the trailing semicolon adds none.
            var list = BaseMailAddressEntityList.ConvertStringToBaseMailAddressEntityList("a@example.org; ;b@example.org;");
            Assert.Equal(new[] { "a@example.org", "", "b@example.org" }, list.Select(a => a.FullAddress));
            // Writing back drops the empty entry and the spaces, and ends each address with ';'.
            Assert.Equal("a@example.org;b@example.org;", list.ToString());
        }

        [Serializable]
        public class Order
        {
            public int Number { get; set; }
            public string Customer { get; set; }
        }

        /// <summary>
        /// OrderMessage is the queue message type, the generic BaseMessageEntity&lt;Order&gt;, not
        /// the mail entity that the MailMessageEntity alias names.
        /// </summary>
        public class OrderMessage : Quasaren.Core.Messaging.Models.Entities.BaseMessageEntity<Order>
        {
        }

        private static OrderMessage Message(int number, MessagePriority priority)
        {
            return new OrderMessage { MessageBody = new Order { Number = number, Customer = "c" + number }, Title = "order " + number, Priority = priority };
        }

        [Fact]
        public void MessagesAreSentPeekedReceivedListedAndPurged()
        {
            // true lets the manager create the queue when it does not exist yet.
            var queue = new BaseMessageQueueManager<OrderMessage>(@".\private$\orders-" + Guid.NewGuid(), true);
            int sent = 0;
            queue.MessageSentComplete += (s, e) => sent++;

            queue.SendMessage(new SendMessageArgs<OrderMessage>(Message(1, MessagePriority.Normal)));
            queue.SendMessage(new SendMessageArgs<OrderMessage>(Message(2, MessagePriority.High)));
            queue.SendMessage(new SendMessageArgs<OrderMessage>(Message(3, MessagePriority.Normal)));
            Assert.Equal(3, sent);

            // Peak returns the High message first without removing it.
            Assert.Equal(2, queue.Peak().MessageBody.Number);
            // Traced: High 2 comes first, then the Normal messages 1 and 3 in the order they were
            // sent.
            Assert.Equal(new[] { 2, 1, 3 }, queue.GetAllMessage(new ReceiveMessageArgs()).Select(m => m.MessageBody.Number));
            OrderMessage first = queue.ReceiveMessage();
            Assert.Equal("order 2", first.Title);
            Assert.Equal("c2", first.MessageBody.Customer);
            Assert.Equal(1, queue.ReceiveMessage().MessageBody.Number);

            // Once purged, both ReceiveMessage and Peak return null on the empty queue.
            queue.PurgeAllMessage();
            Assert.Null(queue.ReceiveMessage());
            Assert.Null(queue.Peak());
        }

        [Fact]
        public void MessageReceiveIsRaisedForEachMessageReceived()
        {
            var queue = new BaseMessageQueueManager<OrderMessage>(@".\private$\received-" + Guid.NewGuid(), true);
            var received = new List<int>();
            queue.MessageReceive += (s, e) => received.Add(e.ReceivedMessage.MessageBody.Number);
            queue.SendMessage(new SendMessageArgs<OrderMessage>(Message(1, MessagePriority.Normal)));
            queue.SendMessage(new SendMessageArgs<OrderMessage>(Message(2, MessagePriority.Normal)));

            // Neither Peak nor GetAllMessage raises MessageReceive; only the two successful
            // ReceiveMessage calls do. The third call finds the queue empty, returns null and
            // raises nothing.
            queue.Peak();
            queue.GetAllMessage(new ReceiveMessageArgs());
            queue.ReceiveMessage();
            queue.ReceiveMessage();
            Assert.Null(queue.ReceiveMessage());
            Assert.Equal(new[] { 1, 2 }, received);
        }

        [Fact]
        public void AMissingQueueIsRefusedUnlessItMayBeCreated()
        {
            string path = @".\private$\missing-" + Guid.NewGuid();
            // With false, a missing queue is refused with ArgumentException. After a creating
            // manager has sent to the same path, a non-creating one finds the queue and reads the
            // message.
            Assert.Throws<ArgumentException>(() => new BaseMessageQueueManager<OrderMessage>(path, false));
            new BaseMessageQueueManager<OrderMessage>(path, true).SendMessage(new SendMessageArgs<OrderMessage>(Message(9, MessagePriority.Low)));
            Assert.Equal(9, new BaseMessageQueueManager<OrderMessage>(path, false).ReceiveMessage().MessageBody.Number);
        }

        [Fact]
        public void UrlsAreDownloadedInTurnWithAndWithoutBlocking()
        {
            string served = Path.Combine(Path.GetTempPath(), "qc-web-" + Guid.NewGuid().ToString("N"));
            string target = served + "-out";
            Directory.CreateDirectory(served);
            Directory.CreateDirectory(target);
            File.WriteAllText(Path.Combine(served, "a.txt"), "alpha");
            // b.txt is made 100000 bytes long so that its size can be checked after the download.
            File.WriteAllText(Path.Combine(served, "b.txt"), new string('b', 100000));

            using (LocalServer.Http(8765, served))
            {
                var urls = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("http://127.0.0.1:8765/a.txt", Path.Combine(target, "a1.txt")),
                    new KeyValuePair<string, string>("http://127.0.0.1:8765/b.txt", Path.Combine(target, "b1.txt")),
                };
                // The call with only the list blocks until the files are written, so the file can
                // be read straight after it.
                MultiUrlWebClient.GetList(urls);
                Assert.Equal("alpha", File.ReadAllText(Path.Combine(target, "a1.txt")));

                var done = new ManualResetEvent(false);
                List<KeyValuePair<string, string>> finished = null;
                var progress = new List<int>();
                // Each URL gets new "2.txt" targets, so these downloads don't land on the files
                // the blocking call wrote.
                var asyncUrls = urls.Select(u => new KeyValuePair<string, string>(u.Key, u.Value.Replace("1.txt", "2.txt"))).ToList();
                // The callbacks are completion with the list, failure with the exception and the
                // list, and progress. Progress keys are collected under a lock because the
                // callbacks may run on another thread. The test waits up to 20 seconds for either
                // the completion or the failure callback to set done.
                MultiUrlWebClient.GetList(asyncUrls, l => { finished = l; done.Set(); }, (ex, l) => done.Set(),
                    p => { lock (progress) for (int i = 0; i < p.Count; i++) progress.Add(p[i].Key); }, true);
                Assert.True(done.WaitOne(20000));
                // The completion callback receives the very list that was passed in.
                Assert.Same(asyncUrls, finished);
                Assert.Equal(100000, new FileInfo(Path.Combine(target, "b2.txt")).Length);
                lock (progress) Assert.Contains(2, progress);

                var missing = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("http://127.0.0.1:8765/none.txt", Path.Combine(target, "none.txt")) };
                // http.server answers a missing file with an error. The blocking form throws it as
                // WebException, while the callback form hands it to the failure callback instead.
                Assert.Throws<WebException>(() => MultiUrlWebClient.GetList(missing));
                Exception error = null;
                // Reset so that the earlier Set cannot satisfy the next wait.
                done.Reset();
                MultiUrlWebClient.GetList(missing, l => done.Set(), (ex, l) => { error = ex; done.Set(); }, true);
                Assert.True(done.WaitOne(20000));
                Assert.IsType<WebException>(error);
            }
        }
    }
}
