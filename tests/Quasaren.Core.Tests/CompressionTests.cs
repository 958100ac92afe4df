/*
 * Checks that compressing a 300,001-character pseudo-random text gives a shorter string that
 * decompresses back to exactly the input.
 */
using System;
using System.Linq;
using Quasaren.Core.IO;
using Xunit;

namespace Quasaren.Core.Tests
{
    public class CompressionTests : TestBase
    {
        [Fact]
        public void CompressThenDecompressGivesALargeTextBack()
        {
            var random = new Random(7);
            // The fixed seed repeats the same letters a to y each run, and the leading é adds a
            // non-ASCII character.
            string text = "é" + new string(Enumerable.Range(0, 300000).Select(i => (char)random.Next('a', 'z')).ToArray());
            string packed = CompressionHelper.Compress(text);
            Assert.True(packed.Length < text.Length);
            Assert.Equal(text, CompressionHelper.Decompress(packed));
        }
    }
}
