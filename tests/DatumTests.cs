/*
 * Checks Dagvdweek on dates written as yyyyMMdd.
 */
using Xunit;

namespace Tests
{
    public class DatumTests
    {
        [Fact]
        public void Dagvdweek_volgt_de_kalender()
        {
            // 1 January 2024 was a Monday.
            perceel.Utilities.Dagvdweek("20240101", out _, out _, out int dag_nr);
            Assert.Equal(0, dag_nr);
        }

        [Fact]
        public void Dagvdweek_weigert_datum_buiten_bereik()
        {
            // A date before 1900 is expected to give -1, an empty name and a count of 0.
            perceel.Utilities.Dagvdweek("18991231", out int dag_tel, out string dag, out int dag_nr);
            Assert.Equal(-1, dag_nr);
            Assert.Equal("", dag);
            Assert.Equal(0, dag_tel);
        }
    }
}
