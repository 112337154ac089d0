/*
 * Checks every table reader by reflection against its shipped table, because the readers share a
 * static shape (Lookup, Load, dataCount and a private static m_data) without a common type. Each
 * reader is paired with one key its table holds and one it does not. The second theory clears
 * m_data and swaps TableBytesLoader.Load for a delegate that finds nothing. It then clears the
 * hook again, so later lookups load the shipped bytes. The last test checks the rows and orderings
 * that other code loops over.
 */
using System;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The table readers against the shipped Resources/Tables/*.bytes.
    /// </summary>
    public class ReaderTests
    {
        /// <summary>Each reader, a key its table holds and one it does not.</summary>
        public static TheoryData<Type, int, int> Readers => new TheoryData<Type, int, int>
        {
            { typeof(RoleReader), 4, 5 },
            { typeof(BasicsSkillReader), 4, 0 },
            { typeof(RoleSkillReader), 63, 64 },
            { typeof(RoleTalentReader), 12, 13 },
            { typeof(SpecialEventReader), 13, 14 },
            { typeof(TipsReader), 1, 0 },
            { typeof(LevelSettingReader), 1, 0 },
            { typeof(MonsterSkillReader), 21, 22 },
            { typeof(RandomEventReader), 26, 27 },
            { typeof(MapLightsReader), 4, 5 },
            { typeof(ShakeFunctionReader), 2, 3 },
            { typeof(TestReader), 1, 3 },
            { typeof(AwardBoxReader), 1, 0 },
            { typeof(DeadmanReader), 17, 12 },
            { typeof(GodStatueReader), 150, 151 },
            { typeof(GoodsReader), 1, 0 },
            { typeof(LevelReader), 30, 31 },
        };

        /// <summary>
        /// Invoked with a null target because the readers are static; a key the table lacks gives
        /// null.
        /// </summary>
        static object Lookup(Type reader, int key) => reader.GetMethod("Lookup").Invoke(null, new object[] { key });
        static bool Load(Type reader) => (bool)reader.GetMethod("Load").Invoke(null, null);
        /// <summary>
        /// dataCount is read as a public static field, not as a property.
        /// </summary>
        static int DataCount(Type reader) => (int)reader.GetField("dataCount").GetValue(null);
        /// <summary>The record's key column is its first property.</summary>
        static int Key(object row) => (int)row.GetType().GetProperties()[0].GetValue(row);

        [Theory]
        [MemberData(nameof(Readers))]
        public void ReadsItsShippedTable(Type reader, int known, int unknown)
        {
            // Checks that the known key's row comes back carrying that key, that the absent key
            // gives null, and that the table has at least one row.
            object row = Lookup(reader, known);
            Assert.NotNull(row);
            Assert.Equal(known, Key(row));
            Assert.Null(Lookup(reader, unknown));
            Assert.True(DataCount(reader) > 0);
        }

        [Theory]
        [MemberData(nameof(Readers))]
        public void MissingTableGivesNullThenLoadsLater(Type reader, int known, int unknown)
        {
            // Back to the never-loaded state, then a loader that finds no bytes.
            reader.GetField("m_data", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // Every table name now yields no bytes, as if the file were missing.
            TableBytesLoader.Load = name => null;
            try
            {
                // With no data loaded, Lookup returns null instead of throwing, and Load reports
                // false.
                Assert.Null(Lookup(reader, known));
                Assert.False(Load(reader));
            }
            finally
            {
                TableBytesLoader.Load = null;
            }
            Assert.Equal(known, Key(Lookup(reader, known)));
            Assert.Null(Lookup(reader, unknown));
        }

        [Fact]
        public void RowsTheCallersNeed()
        {
            // Callers loop 1..dataCount and dereference every row.
            Assert.True(RoleSkillReader.Load() && LevelReader.Load() && GoodsReader.Load() && AwardBoxReader.Load()
                && SpecialEventReader.Load() && TipsReader.Load() && RoleTalentReader.Load() && RoleReader.Load());
            // No gaps: every id from 1 to dataCount has a row, because callers dereference each
            // one.
            Assert.All(Enumerable.Range(1, RoleSkillReader.dataCount), i => Assert.NotNull(RoleSkillReader.Lookup(i)));
            Assert.All(Enumerable.Range(1, LevelReader.dataCount), i => Assert.NotNull(LevelReader.Lookup(i)));
            Assert.All(Enumerable.Range(1, GoodsReader.dataCount), i => Assert.NotNull(GoodsReader.Lookup(i)));
            Assert.All(Enumerable.Range(1, AwardBoxReader.dataCount), i => Assert.NotNull(AwardBoxReader.Lookup(i)));
            Assert.All(Enumerable.Range(1, SpecialEventReader.dataCount), i => Assert.NotNull(SpecialEventReader.Lookup(i)));
            Assert.All(Enumerable.Range(1, TipsReader.dataCount), i => Assert.NotNull(TipsReader.Lookup(i)));
            Assert.Equal(12, RoleTalentReader.dataCount);
            // God statue ids 1 to 150 all exist.
            Assert.Equal(150, Enumerable.Range(1, 150).Count(i => GodStatueReader.Lookup(i) != null));
            // The last level can never be left, and hero 4 has a price.
            Assert.Equal(int.MaxValue, LevelReader.Lookup(LevelReader.dataCount).exp);
            Assert.True(RoleReader.Lookup(4).unlockNum > 0);
            // Goods come sorted by option 1, 2, 3 (UIGameRandom's weighted pick relies on it).
            var options = Enumerable.Range(1, GoodsReader.dataCount).Select(i => GoodsReader.Lookup(i).option).ToList();
            // The options must be in ascending order and made up of exactly the values 1, 2 and 3.
            Assert.Equal(options.OrderBy(o => o), options);
            Assert.Equal(new[] { 1, 2, 3 }, options.Distinct());
        }
    }
}
