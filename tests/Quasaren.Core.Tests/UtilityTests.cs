/*
 * Tests check the library's helpers one area at a time. The areas are XML and binary serialization
 * and cloning, the XML object descriptor, symmetric encryption and hashing, an external archiver
 * run as a process with a time-out, and directory measuring and trimming with CSV reading and byte
 * units. The rest cover registry file-type association, the library's own Parallel class and a
 * fixed-size thread pool, captcha drawing, and XML/HTML string helpers. Files go under fresh temp
 * directories from NewDirectory, so tests never share paths. The current culture, which is
 * per-thread shared state, is restored in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using Microsoft.Win32;
using Quasaren.Core.Business.Extensions.Models.Entities;
using Quasaren.Core.Compressions;
using Quasaren.Core.Diagnostics;
using Quasaren.Core.Drawing;
using Quasaren.Core.Drawing.Models.Entities;
using Quasaren.Core.Helper;
using Quasaren.Core.IO;
using Quasaren.Core.Runtime.Serialization;
using Quasaren.Core.Security.Cryptography;
using Quasaren.Core.Threading;
using Quasaren.Core.Xml;
using Xunit;

namespace Quasaren.Core.Tests
{
    public class UtilityTests : TestBase
    {
        /// <summary>
        /// Serializable is needed by the binary serializer, and the Tags list lets the clone checks
        /// see whether nested objects are copied.
        /// </summary>
        [Serializable]
        public class Parcel
        {
            public string Label { get; set; }
            public int Weight { get; set; }
            public List<string> Tags { get; set; }
        }

        /// <summary>
        /// The GUID in "N" form gives 32 hex digits with no separators, so every call returns a new
        /// empty directory under the temp path.
        /// </summary>
        private static string NewDirectory()
        {
            string dir = Path.Combine(Path.GetTempPath(), "qc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void ObjectsRoundTripThroughXmlAndBinaryForms()
        {
            var parcel = new Parcel { Label = "box", Weight = 3, Tags = new List<string> { "fragile" } };
            string path = Path.Combine(NewDirectory(), "parcel");

            string xml = SerializationHelper.XmlSerializeToString(parcel);
            Assert.StartsWith("<?xml", xml);
            Assert.Equal("box", SerializationHelper.XmlDeserializeFromString<Parcel>(xml).Label);
            // Passing false leaves out the XML declaration, so the text starts directly at the
            // root element.
            string fragment = SerializationHelper.XmlSerializeToString(parcel, false);
            Assert.StartsWith("<Parcel>", fragment);
            Assert.Equal(3, SerializationHelper.XmlDeserializeFromBase64String<Parcel>(SerializationHelper.XmlSerializeToBase64String(parcel)).Weight);
            // The overload takes candidate types and returns object; the document's root picks
            // Parcel out of the list.
            Assert.IsType<Parcel>(SerializationHelper.XmlDeserializeFromString(xml, new[] { typeof(string), typeof(Parcel) }));
            SerializationHelper.XmlSerializeToFile(parcel, path + ".xml");
            Assert.Equal("fragile", SerializationHelper.XmlDeserializeFromFile<Parcel>(path + ".xml").Tags.Single());

            Assert.Equal("box", SerializationHelper.BinaryDeserializeFromByteArray<Parcel>(SerializationHelper.BinarySerializeToByteArray(parcel)).Label);
            Assert.Equal(3, SerializationHelper.BinaryDeserializeFromBase64String<Parcel>(SerializationHelper.BinarySerializeToBase64String(parcel)).Weight);
            SerializationHelper.BinarySerializeToFile(parcel, path + ".bin");
            Assert.Equal("box", SerializationHelper.BinaryDeserializeFromFile<Parcel>(path + ".bin").Label);

            Parcel xmlClone = SerializationHelper.XmlClone(parcel), clone = SerializationHelper.Clone(parcel);
            // An XML clone gets a new Tags list; the binary Clone is checked only for equal
            // contents.
            Assert.NotSame(parcel.Tags, xmlClone.Tags);
            Assert.Equal(parcel.Tags, clone.Tags);
            Assert.Equal(5, SerializationHelper.XmlClone(new InputParameterEntity(typeof(int), 5, "quantity", 0)).Value);
            // Even when the type argument is object, the clone comes back as Ranked, so the
            // runtime type drives the XML round trip.
            Assert.Equal(3, Assert.IsType<Ranked>(SerializationHelper.XmlClone<object>(new Ranked { Rank = 3 })).Rank);
        }

        public class Node
        {
            public string Name { get; set; }
            public Node Next { get; set; }
            public Dictionary<string, int> Scores { get; set; }
        }

        [Fact]
        public void TheDescriptorDescribesTheGraphAndPointsToObjectsSeenBefore()
        {
            var node = new Node { Name = "a", Scores = new Dictionary<string, int> { { "x", 1 } } };
            // The node points to itself and appears twice in the list. A single element named "a"
            // plus a pointer marker shows that objects already seen are referenced and not
            // described again, which also keeps the cycle from recursing forever.
            node.Next = node;
            var description = new XmlDocument();
            description.LoadXml(CustomXmlDescriptor.Describe(new List<Node> { node, node }));
            string text = description.OuterXml;
            Assert.Contains("Name=\"a\"", text);
            Assert.Contains("x", text);
            Assert.Equal(1, description.SelectNodes("//*[@Name='a']").Count);
            Assert.Contains("pointer", text, StringComparison.OrdinalIgnoreCase);
        }

        public class Ranked
        {
            public int? Rank { get; set; }
        }

        public class Labelled
        {
            public List<string> Tags { get; set; }
            public object Value { get; set; }
        }

        [Fact]
        public void TheDescriptorWritesANullableValueAsTheElementText()
        {
            var description = new XmlDocument();
            description.LoadXml(CustomXmlDescriptor.Describe(new Ranked { Rank = 3 }));
            XmlElement rank = (XmlElement)description.SelectSingleNode("//Rank");
            Assert.Equal("3", rank.InnerText);
            Assert.Equal(0, rank.Attributes.Count);

            description.LoadXml(CustomXmlDescriptor.Describe(new Labelled { Tags = new List<string> { "x" }, Value = 5 }));
            Assert.Equal("5", description.SelectSingleNode("//Value").InnerText);
        }

        [Fact]
        public void CryptographyRoundTripsAndRefusesATamperedText()
        {
            // MachineKey reads its section through WebConfigurationManager, which under Mono answers
            // null in a child AppDomain such as xunit's (it opens the entry assembly's config).
            byte[] key = Enumerable.Range(0, 32).Select(i => (byte)i).ToArray(), iv = CryptographyHelper.GenerateIV();

            byte[] plain = Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray();
            Assert.Equal(plain, CryptographyHelper.Decrypt(CryptographyHelper.Encrypt(plain, key, iv, false), key, iv, false));
            byte[] prefixed = CryptographyHelper.Encrypt("secret", key, iv, true);
            Assert.Equal("secret", CryptographyHelper.DecryptToString(prefixed, key, iv, true));
            Assert.NotEqual(CryptographyHelper.Encrypt("secret", key, iv, false), prefixed);
            Assert.Equal("secret", CryptographyHelper.DecryptToString(CryptographyHelper.Encrypt("secret", key, iv), key, iv));

            string k = Convert.ToBase64String(key), v = Convert.ToBase64String(iv);
            // The hashed variants take the key and IV as Base64 strings and return Base64 text.
            string sealedText = CryptographyHelper.EncryptWithHash("pay 10", k, v);
            Assert.Equal("pay 10", CryptographyHelper.DecryptWithHash(sealedText, k, v));
            byte[] tampered = Convert.FromBase64String(CryptographyHelper.EncryptWithHash("pay 10 euros to Bob, then more", k, v));
            // Flips one bit 20 bytes before the end. Decryption must then throw rather than return
            // altered text.
            tampered[tampered.Length - 20] ^= 1;
            Assert.ThrowsAny<Exception>(() => CryptographyHelper.DecryptWithHash(Convert.ToBase64String(tampered), k, v));

            byte[] salt = CryptographyHelper.GenerateSalt();
            Assert.Equal(512, salt.Length);
            // HashValue gives the same result for the same salt, and a new 512-byte salt changes
            // the result.
            Assert.Equal(CryptographyHelper.HashValue("pw", salt), CryptographyHelper.HashValue("pw", salt));
            Assert.NotEqual(CryptographyHelper.HashValue("pw", salt), CryptographyHelper.HashValue("pw", CryptographyHelper.GenerateSalt()));
            Assert.Equal(64, CryptographyHelper.Hash("pw".ToCharArray(), salt, key).Length);
            Assert.Equal(16, CryptographyHelper.GenerateIV().Length);
            Assert.Equal(12, CryptographyHelper.GeneratePassword(12).Length);
            Assert.Matches("^[a-zA-Z0-9]{8}$", CryptographyHelper.GenerateUserName(8));
        }

        [Fact]
        public void RarArchivesATreeAndUnrarBringsItBack()
        {
            // Resolves the archiver executable five directories above the test's base directory.
            string rar = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/rar"));
            string source = NewDirectory(), target = NewDirectory();
            Directory.CreateDirectory(Path.Combine(source, "sub"));
            File.WriteAllText(Path.Combine(source, "a.txt"), "alpha");
            File.WriteAllText(Path.Combine(source, "sub", "b.txt"), "beta");
            string archive = Path.Combine(NewDirectory(), "tree.rar");

            Winrar.Rar(source, archive, 30000, rar);
            Winrar.Unrar(archive, target, 30000, rar);

            Assert.Equal("alpha", File.ReadAllText(Path.Combine(target, "a.txt")));
            Assert.Equal("beta", File.ReadAllText(Path.Combine(target, "sub", "b.txt")));

            // Starting an executable path that doesn't exist surfaces as Win32Exception.
            Assert.Throws<System.ComponentModel.Win32Exception>(() => Winrar.Rar(source, archive, 30000, Path.Combine(target, "missing-rar")));

            // An archiver still running at the time-out is reported and stopped.
            string slow = Path.Combine(NewDirectory(), "slow-rar");
            // The script sleeps one second and then creates a marker file next to itself. chmod is
            // needed so the process can be started directly.
            File.WriteAllText(slow, "#!/bin/sh\nsleep 1\ntouch \"$0.done\"\n");
            System.Diagnostics.Process.Start("chmod", "+x " + slow).WaitForExit();
            Assert.Throws<TimeoutException>(() => Winrar.Rar(source, archive, 200, slow));
            Thread.Sleep(1500);
            // After 1.5 seconds the marker is still missing, so the run that timed out was stopped
            // before its touch command.
            Assert.False(File.Exists(slow + ".done"));
        }

        [Fact]
        public void DirectoriesAreMeasuredTrimmedAndCreated()
        {
            string dir = NewDirectory();
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            for (int i = 0; i < 3; i++)
            {
                string file = Path.Combine(dir, "f" + i + ".log");
                File.WriteAllText(file, new string('x', 1000));
                File.SetLastWriteTime(file, DateTime.Now.AddMinutes(i - 10));
            }
            File.WriteAllText(Path.Combine(dir, "sub", "g.log"), new string('y', 500));
            File.WriteAllText(Path.Combine(dir, "note.txt"), "n");

            // Three 1000-byte logs plus the 500-byte sub/g.log plus the 1-byte note.txt give 3501.
            // The "*.log" filter drops the note (3500), and false skips subfolders (3000).
            Assert.Equal(3501, DirectoryHelper.DirectorySize(dir).Bytes);
            Assert.Equal(3500, DirectoryHelper.DirectorySize(dir, "*.log").Bytes);
            Assert.Equal(3000, DirectoryHelper.DirectorySize(dir, "*.log", false).Bytes);

            // The files are dated 10, 9 and 8 minutes ago. Removing the oldest, f0, brings the
            // top-level logs to 2000, which is under 2500, so f1 and f2 stay.
            DirectoryHelper.TrimDirectoryFileSize(dir, 2500, ".log", false);
            Assert.Equal(new[] { "f1.log", "f2.log" }, Directory.GetFiles(dir, "*.log").Select(Path.GetFileName).OrderBy(n => n));
            // With subfolders included, a 400-byte cap leaves no log: even g.log alone (500) is
            // over it.
            DirectoryHelper.TrimDirectoryFileSize(dir, 400, ".log");
            Assert.Equal(0, DirectoryHelper.DirectorySize(dir, "*.log").Bytes);

            // The separator added is a backslash, and a path starting with two backslashes counts
            // as external, with a root of its server segment.
            Assert.Equal(@"a\", DirectoryHelper.EnsureDirectoryPathFinishWithSeparator("a"));
            Assert.True(DirectoryHelper.IsExternalPath(@"\\srv\share\f.txt"));
            Assert.Equal(@"\\srv\", DirectoryHelper.GetRootPath(@"\\srv\share\f.txt"));

            string written = Path.Combine(dir, "new", "w.txt");
            // The missing "new" folder is created, and the accented text reads back equal through
            // File.ReadAllText's default decoding.
            FileHelper.WriteFileContent(written, "été");
            Assert.Equal("été", File.ReadAllText(written));

            var csv = new CSVStream(new StringReader("a;b;;c\nd;e\n"));
            Assert.Equal(new[] { "a", "b", "", "c" }, csv.ReadLine(';'));
            Assert.Equal(new[] { "d", "e" }, csv.ReadLine(';'));
            Assert.Null(csv.ReadLine(';'));
            Assert.Equal(new[] { "a", "b", "c" }, new CSVStream(new StringReader("a;b;;c")).ReadAllEntry(';', true));

            // Units are base 1024: 3 × 1024 × 1024 bytes is 3 MB, and 2 KB is 2048 bytes.
            Assert.Equal(3, new ByteUnit(3L * 1024 * 1024).MegaBytes);
            Assert.Equal(2048, ByteUnit.KiloBytesToByte(2));
            Assert.Contains("2", ByteUnit.GetStringFileSize(2L * 1024 * 1024));
        }

        [Fact]
        public void AFileTypeIsAssociatedInTheRegistryAndTheShellIsTold()
        {
            string registry = NewDirectory(), log = Path.Combine(registry, "shell.log");
            // MONO_REGISTRY_PATH points Mono's file-backed registry at the fresh directory, and
            // SHELL32_LOG collects the shell notifications, one line each.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", registry);
            Environment.SetEnvironmentVariable("SHELL32_LOG", log);

            FileTypeAssociationHelper.AssociateFileType(".qcx", "Quasaren file", "Quasaren.File", "/icons/q.ico", "open", "qview \"%1\"");
            // A second identical call must leave a single log line, so repeating an association
            // doesn't notify the shell again.
            FileTypeAssociationHelper.AssociateFileType(".qcx", "Quasaren file", "Quasaren.File", "/icons/q.ico", "open", "qview \"%1\"");

            Assert.Equal("Quasaren.File", Registry.ClassesRoot.OpenSubKey(".qcx").GetValue(""));
            Assert.Equal("qview \"%1\"", Registry.ClassesRoot.OpenSubKey(@"Quasaren.File\shell\open\command").GetValue(""));
            Assert.Equal("/icons/q.ico", Registry.ClassesRoot.OpenSubKey(@"Quasaren.File\DefaultIcon").GetValue(""));
            Assert.Single(File.ReadAllLines(log));

            Registry.ClassesRoot.CreateSubKey(".qcy").SetValue("Content Type", "text/x-qcy");
            // The extension lookup ignores case (".QCY" finds ".qcy"), and an unregistered
            // extension gives "application/unknown".
            Assert.Equal("text/x-qcy", MimeTypeHelper.GetMimeTypeByFileName("doc.QCY"));
            Assert.Equal("application/unknown", MimeTypeHelper.GetMimeTypeByFileName("doc.none"));
        }

        [Fact]
        public void ParallelLoopsRunEveryBodyOnceWithTheCallersContext()
        {
            var seen = new int[10];
            // The upper bound is exclusive: indexes 2 to 9 each run once and 0 and 1 never run.
            Parallel.For(2, 10, i => Interlocked.Increment(ref seen[i]));
            Assert.Equal(new[] { 0, 0, 1, 1, 1, 1, 1, 1, 1, 1 }, seen);

            int sum = 0;
            Parallel.ForEach(Enumerable.Range(1, 100), i => Interlocked.Add(ref sum, i));
            Assert.Equal(5050, sum);

            // Bodies that trace at once each work on a trace context stack of their own.
            TraceLog.Clear();
            // The regex demands "b1-" plus digits: each body traces under a child of the caller's
            // context on a stack of its own.
            TraceLogger.EnterNewContext("Batch", "b1", SectionKind.Method);
            Parallel.For(0, 1000, i => TraceLogger.LogMessage("item " + i));
            TraceLogger.LeaveCurrentContext();
            Assert.All(TraceLog.WaitFor(1000).OfType<FlatTraceMessageEntity>(), m => Assert.Matches("^b1-[0-9]+$", m.Context));

            // A body's exception reaches the caller with its own type and message, not wrapped.
            Assert.Equal("body broke", Assert.Throws<InvalidOperationException>(() => Parallel.For(10, i => { if (i == 3) throw new InvalidOperationException("body broke"); })).Message);
            Assert.Equal("item broke", Assert.Throws<InvalidOperationException>(() => Parallel.ForEach(new[] { 1, 2, 3 }, i => { if (i == 2) throw new InvalidOperationException("item broke"); })).Message);

            int done = 0;
            // Do returns only after all three actions have run, so done is 3 right away.
            Parallel.Do(() => Interlocked.Increment(ref done), () => Interlocked.Increment(ref done), () => Interlocked.Increment(ref done));
            Assert.Equal(3, done);

            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("fr-FR");
            try
            {
                string seenCulture = null;
                var finished = new ManualResetEvent(false);
                // The worker must see the caller's fr-FR culture. The finished event waits up to 5
                // seconds so the read isn't racing the assert.
                Parallel.BeginInvoke(() => { seenCulture = Thread.CurrentThread.CurrentCulture.Name; finished.Set(); });
                Assert.True(finished.WaitOne(5000));
                Assert.Equal("fr-FR", seenCulture);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }

            var pool = new ThreadPoolManager(2);
            int ran = 0;
            bool spunOut = false;
            for (int i = 0; i < 4; i++)
                pool.DoWork(() => Interlocked.Increment(ref ran));
            // With two workers, the four quick jobs finish within the 200 ms sleep while this one
            // spins for 5 seconds.
            pool.DoWork(() => { DateTime until = DateTime.UtcNow.AddSeconds(5); while (DateTime.UtcNow < until) { } spunOut = true; });
            Thread.Sleep(200);
            pool.StopAll();
            // Waiting 5.5 seconds outlasts the spin, so spunOut still being false shows that
            // StopAll stopped the running job before it finished.
            Thread.Sleep(5500);
            Assert.Equal(4, ran);
            Assert.False(spunOut);
        }

        [Fact]
        public void ACaptchaIsDrawnAtTheAskedSize()
        {
            using (Bitmap image = new CaptchaImage().GenerateImage("Q7x", 120, 40, new FontFamilyEntityList { new FontFamilyEntity("DejaVu Sans") }))
            {
                Assert.Equal(new Size(120, 40), image.Size);
                var colours = new HashSet<int>();
                // Samples every third pixel; more than one colour shows that something was drawn
                // on the background.
                for (int x = 0; x < 120; x += 3)
                    for (int y = 0; y < 40; y += 3)
                        colours.Add(image.GetPixel(x, y).ToArgb());
                Assert.True(colours.Count > 1);
            }
        }

        [Fact]
        public void XmlHelpersRenameEncodeAndCleanNames()
        {
            var document = new XmlDocument();
            document.LoadXml("<root><old a=\"1\"><child/></old></root>");
            // The renamed element keeps its attributes and children in the same place in the
            // document.
            XmlElement renamed = XmlHelper.RenameElement((XmlElement)document.DocumentElement.FirstChild, "new");
            Assert.Equal("<root><new a=\"1\"><child /></new></root>", document.OuterXml);
            Assert.Equal("1", XmlHelper.GetAttributeValue(renamed, "a", "none"));
            Assert.Equal("none", XmlHelper.GetAttributeValue(renamed, "b", "none"));
            // Accents are reduced to plain letters, any character invalid in a name becomes "_",
            // and a leading digit gets a "_" prefix, as "1st item(s)" shows.
            Assert.Equal("Ecole_primaire_", XmlHelper.GetCleanElementName("École primaire:"));
            Assert.Equal("_1st_item_s_", XmlHelper.GetCleanElementName("1st item(s)"));
            // The apostrophe and accented letters become numeric character references, the
            // existing &amp; is kept as is, and <br> is closed as <br />.
            Assert.Equal("<p>l&#39;&#233;t&#233; &amp; co<br />x</p>", XmlHelper.GetHtmlEncodedString("<p>l'été &amp; co<br>x</p>"));
            // A lone ampersand and a stray "<" are escaped, and the uppercase BR is lowercased as
            // it is closed.
            Assert.Equal("Tom &amp; Jerry<br />a &lt; b", XmlHelper.GetHtmlEncodedString("Tom & Jerry<BR>a < b"));
            // Entities inside a quoted attribute are left as they are.
            Assert.Equal("<a title=\"&quot; onclick=&quot;x\">y</a>", XmlHelper.GetHtmlEncodedString("<a title=\"&quot; onclick=&quot;x\">y</a>"));
            var ns = new Quasaren.Core.Collections.Generic.Set<string>();
            ns.Add("w");
            // Adding "w" to the set of allowed prefixes lets the prefixed element pass through as
            // markup.
            Assert.Equal("<w:p>x &lt; y</w:p>", XmlHelper.GetHtmlEncodedString("<w:p>x &lt; y</w:p>", ns));
        }
    }
}
