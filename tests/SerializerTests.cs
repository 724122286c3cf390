/*
 * Round-trips object graphs through Serializer to a temp file, in binary and in non-binary mode,
 * and to a byte array, and checks that input which is not a serialization gives null rather than
 * an exception.
 */
using System;
using System.Collections;
using System.IO;
using Obvevia;
using Xunit;

namespace Tests
{
    public class SerializerTests
    {
        private readonly string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AnObjectGraphWrittenToAFileIsReadBack(bool binary)
        {
            // One list referenced twice, so the round trip must keep it a single shared object.
            ArrayList shared = new ArrayList { "shared", 7 };
            Hashtable graph = new Hashtable { { "first", shared }, { "second", shared }, { "count", 42L } };

            Assert.True(Serializer.SerializeObject(graph, file, binary));
            Hashtable back = (Hashtable)Serializer.DeSerializeObject(file, binary);

            Assert.Equal(42L, back["count"]);
            Assert.Equal(new object[] { "shared", 7 }, ((ArrayList)back["first"]).ToArray());
            Assert.Same(back["first"], back["second"]);
        }

        [Fact]
        public void BytesRoundTrip()
        {
            byte[] bytes = Serializer.SerializeToBytes(new ArrayList { "a", 1 });

            Assert.Equal(new object[] { "a", 1 }, ((ArrayList)Serializer.DeserializeFromBytes(bytes)).ToArray());
            // Three arbitrary bytes are not a serialization and give null.
            Assert.Null(Serializer.DeserializeFromBytes(new byte[] { 1, 2, 3 }));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AFileThatIsNoSerializationGivesNull(bool binary)
        {
            File.WriteAllText(file, "just some text");

            Assert.Null(Serializer.DeSerializeObject(file, binary));
        }
    }
}
