using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Cryptography;
using Mirilix.Core.Utilities.Parser;
using Mirilix.Core.Utilities.Threading;
using Xunit;

namespace Mirilix.Tests.CoreUtilities
{
    public class CoreUtilitiesTests
    {
        // Measurement input as the markup tools read it: a signed real with limited digits.
        [Fact]
        public void RealParserReadsSignedDecimalsAndStopsAtTheNumberEnd()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                var state = new ParseState("-12.5");
                object value;
                Assert.True(new RealParser(5, 3).Parse(state, out value));
                Assert.Equal(-12.5f, (float)value);
                Assert.True(state.IsComplete);

                state = new ParseState("7 ft");
                Assert.True(new RealParser(5, 3).Parse(state, out value));
                Assert.Equal(7f, (float)value);
                Assert.Equal(1, state.Position);

                Assert.False(new RealParser(5, 3).Parse(new ParseState("-"), out value));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        // Fractions such as 3/4 (scale ratios); a zero numerator is refused.
        [Fact]
        public void FractionParserReadsNumeratorAndDenominator()
        {
            object value;
            var state = new ParseState("3/4");
            Assert.True(new FractionParser().Parse(state, out value));
            Assert.Equal(new KeyValuePair<int, int>(3, 4), (KeyValuePair<int, int>)value);

            Assert.False(new FractionParser().Parse(new ParseState("0/4"), out value));
        }

        // Number text typed with either delimiter is brought to the local decimal separator,
        // unless both kinds appear (then it is left alone).
        [Fact]
        public void NumberUtilLocalizesOnlyUnambiguousDelimiters()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                Assert.Equal("1.5", NumberUtil.LocalizeNumericString("1,5"));
                Assert.Equal("1,234.56", NumberUtil.LocalizeNumericString("1,234.56"));
                Assert.Equal("1234567", NumberUtil.TrimNumericString("1,234,567"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        // The product's own string hash must not depend on the runtime's randomized hashing.
        [Fact]
        public void StringUtilHashIsStableAndSpreads()
        {
            Assert.Equal(unchecked(5381 + 5381 * 1566083941), StringUtil.GetHashCode(""));
            Assert.Equal(StringUtil.GetHashCode("Markups.pdf"), StringUtil.GetHashCode("Markups" + ".pdf"));
            Assert.NotEqual(StringUtil.GetHashCode("ab"), StringUtil.GetHashCode("ba"));
        }

        // Settings blobs are encrypted with a pass phrase; the same phrase gives the text back,
        // and an empty phrase is refused.
        [Fact]
        public void AesRoundTripsWithThePassPhrase()
        {
            byte[] plain = Encoding.UTF8.GetBytes("server=studio.example;user=alice");
            byte[] cipher = MS_AES.EncryptAES(plain, "pass phrase");
            Assert.False(cipher.Skip(20).Take(plain.Length).SequenceEqual(plain));

            byte[] back = MS_AES.DecryptAES(cipher, "pass phrase");
            Assert.Equal(plain, back);

            Assert.Throws<ArgumentNullException>(() => MS_AES.EncryptAES(plain, ""));
            Assert.Throws<ArgumentNullException>(() => MS_AES.DecryptAES(new byte[0], "pass phrase"));
        }

        // A table exported with the locale's list separator: a field holding that separator is quoted, so it stays one column.
        [Fact]
        public void CsvFieldHoldingTheSeparatorIsQuoted()
        {
            var csv = new Mirilix.Core.Utilities.CsvSerializer(";");
            csv.SerializeToCsv(new[] { "a;b", "c" });
            Assert.Equal("\"a;b\";c" + Environment.NewLine, csv.Content.ToString());
        }

        // A start page whose server redirects to a relative address is fetched from there.
        [Fact]
        public void StartupUrlFetcherFollowsARelativeRedirect()
        {
            string url = "http://127.0.0.1:" + Mirilix.Tests.Loopback.FreePort() + "/";
            var listener = new System.Net.HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            try
            {
                new Thread(() =>
                {
                    while (listener.IsListening)
                    {
                        System.Net.HttpListenerContext ctx;
                        try { ctx = listener.GetContext(); } catch { return; }
                        if (ctx.Request.Url.AbsolutePath == "/start")
                        {
                            ctx.Response.StatusCode = 302;
                            ctx.Response.Headers["Location"] = "/next";
                        }
                        else
                        {
                            var body = Encoding.UTF8.GetBytes("ok");
                            ctx.Response.OutputStream.Write(body, 0, body.Length);
                        }
                        ctx.Response.Close();
                    }
                }) { IsBackground = true }.Start();

                Assert.Equal("ok", Mirilix.Core.Utilities.Client.StartupUrlFetcher.Instance.Fetch(url + "start").Result);
            }
            finally
            {
                listener.Close();
            }
        }

        // The registry wrapper: a value written under the user's hive reads back; a missing value
        // gives the default and a bad root name throws.
        [Fact]
        public void RegistryWrapperReadsBackAndHandlesMissingKeys()
        {
            string sub = @"Software\MirilixCoreUtilitiesTests\" + Guid.NewGuid().ToString("N");
            string key = @"HKEY_CURRENT_USER\" + sub;
            var registry = new BBRegistry();
            try
            {
                registry.SetValue(key, "Language", "fr");
                Assert.Equal("fr", registry.GetValue(key, "Language", "en"));
                Assert.Equal("en", registry.GetValue(key, "Missing", "en"));
                Assert.Throws<ArgumentException>(() => registry.GetValue(@"HKEY_NOWHERE\Software", "Language", "en"));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\MirilixCoreUtilitiesTests", false);
            }
        }

        private class Item : IKeyed
        {
            public Item(string key) { Key = key; }
            public string Key { get; set; }
        }

        // The keyed collection that view models bind to: a range add raises one Reset, finds by
        // key, and removing an item drops its key.
        [Fact]
        public void KeyedCollectionTracksKeysThroughRangeChanges()
        {
            var items = new RangeObservableCollectionKeyed<Item>();
            var actions = new List<NotifyCollectionChangedAction>();
            items.CollectionChanged += (s, e) => actions.Add(e.Action);

            items.AddRange(new[] { new Item("a"), new Item("b"), new Item("c") });
            Assert.Equal(3, items.Count);
            Assert.Equal("b", items.Find("b").Key);
            Assert.Null(items.Find("z"));

            items.Remove(items.Find("a"));
            Assert.False(items.ContainsKey("a"));
            Assert.True(items.ContainsKey("c"));
            Assert.Equal(NotifyCollectionChangedAction.Reset, actions.First());
        }

        // The PDF filters keep decoded data in a BBMemoryStream, filled from an array or written over several
        // segments, and read it back: every byte comes back once, in order, and nothing past the data.
        [Fact]
        public void BBMemoryStreamGivesBackExactlyTheBytesItHolds()
        {
            var data = new byte[] { 10, 20, 30, 40, 50 };
            var fromArray = new Mirilix.Core.Utilities.IO.BBMemoryStream(data);
            var read = new byte[16];
            Assert.Equal(5, fromArray.Length);
            Assert.Equal(5, fromArray.Read(read, 0, read.Length));
            Assert.Equal(data, read.Take(5).ToArray());

            var written = new byte[300000];
            for (int i = 0; i < written.Length; i++) written[i] = (byte)(i % 251);
            var stream = Mirilix.Core.Utilities.IO.BBMemoryStream.ToBBMemoryStream(new System.IO.MemoryStream(written));
            var back = new byte[written.Length + 100];
            Assert.Equal(written.Length, stream.Length);
            Assert.Equal(written.Length, stream.Read(back, 0, back.Length));
            Assert.Equal(written, back.Take(written.Length).ToArray());

            stream.Position = 0;
            var bytes = new List<byte>();
            for (int b = stream.ReadByte(); b != -1 && bytes.Count <= written.Length; b = stream.ReadByte()) bytes.Add((byte)b);
            Assert.Equal(written, bytes.ToArray());
        }

        private sealed class QueueItem : ITaskQueueItem<int>
        {
            public QueueItem(Func<Task<int>> task) { Task = task; }
            public Func<Task<int>> Task { get; }
            public TaskCompletionSource<int> Source { get; } = new TaskCompletionSource<int>();
            public CancellationToken Token => CancellationToken.None;
        }

        // A preview whose work throws reports the error to its awaiter, and the next preview still runs.
        [Fact]
        public void TaskQueueFaultsAThrowingItemAndRunsTheNext()
        {
            var queue = new TaskQueue<int>(1);
            var bad = new QueueItem(() => Task.FromException<int>(new InvalidOperationException("bad")));
            var good = new QueueItem(() => Task.FromResult(2));

            queue.Enqueue(bad);
            queue.Enqueue(good);

            Assert.True(good.Source.Task.Wait(5000));
            Assert.Equal(2, good.Source.Task.Result);
            Assert.True(((IAsyncResult)bad.Source.Task).AsyncWaitHandle.WaitOne(5000));
            Assert.IsType<InvalidOperationException>(bad.Source.Task.Exception.InnerException);
        }
    }
}
