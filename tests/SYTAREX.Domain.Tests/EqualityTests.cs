using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Xunit;

// Mono (6.8) now and then crashes when test classes first call into the same assemblies at once: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SYTAREX.Domain.Tests
{
    /// <summary>
    /// IEquatable&lt;T&gt;: copies of a stored entity are one entity when the server gave it an
    /// identifier; without one, only the same instance is equal.
    /// </summary>
    public class EqualityTests
    {
        private static T Copy<T>(string json) => JsonConvert.DeserializeObject<T>(json);

        [Fact]
        public void CopiesWithTheSameIdentifierAreEqual()
        {
            string json = JsonConvert.SerializeObject(new DOValve { Id = 4, Name = "V4" });
            string empty = Guid.Empty.ToString();
            Assert.Contains(empty, json);
            string identified = json.Replace(empty, Guid.NewGuid().ToString());

            IEquatable<DOValve> a = Copy<DOValve>(identified);
            var b = Copy<DOValve>(identified);
            var c = Copy<DOValve>(identified.Replace("V4", "changed"));
            var other = Copy<DOValve>(json.Replace(empty, Guid.NewGuid().ToString()));
            Assert.True(a.Equals(b));
            Assert.True(a.Equals(c));
            Assert.False(a.Equals(other));
            Assert.Contains(b, new List<DOValve> { (DOValve)a });

            IEquatable<DOValve> plain = Copy<DOValve>(json);
            Assert.False(plain.Equals(Copy<DOValve>(json)));
            Assert.True(plain.Equals((DOValve)plain));
        }
    }
}
