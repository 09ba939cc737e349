using Xunit;

namespace Tests
{
    public class DatumTests
    {
        [Fact]
        public void Aant_dgn_datum_telt_dagen_vanaf_1900()
        {
            perceel.Utilities.Aant_dgn_datum("19010301", out int dag_tel);
            Assert.Equal(425, dag_tel);
        }

        [Fact]
        public void Dagvdweek_geeft_weekdag_en_dagnummer()
        {
            perceel.Utilities.Dagvdweek("20240314", out int dag_tel, out string dag, out int dag_nr);
            Assert.Equal(3, dag_nr);
            Assert.Equal("donderdag", dag);
            Assert.Equal(31 + 28 + 14, dag_tel);
        }

        [Theory]
        [InlineData("20240101", 0)]
        [InlineData("20230301", 2)]
        [InlineData("19060615", 4)]
        [InlineData("20991231", 3)]
        public void Dagvdweek_volgt_de_kalender_over_de_hele_tabel(string datum, int verwacht)
        {
            perceel.Utilities.Dagvdweek(datum, out _, out _, out int dag_nr);
            DalveNex.Utilities.Dagvdweek(datum, out _, out _, out int dag_nr_stat);
            Assert.Equal(verwacht, dag_nr);
            Assert.Equal(verwacht, dag_nr_stat);
        }

        [Theory]
        [InlineData("18991231")]
        [InlineData("2100xx01")]
        [InlineData("21000101")]
        public void Dagvdweek_weigert_datum_buiten_bereik(string datum)
        {
            perceel.Utilities.Dagvdweek(datum, out int dag_tel, out string dag, out int dag_nr);
            Assert.Equal(-1, dag_nr);
            Assert.Equal("", dag);
            Assert.Equal(0, dag_tel);
        }

        [Theory]
        [InlineData("20240228", "20240229")]
        [InlineData("20230228", "20230301")]
        [InlineData("20241231", "20250101")]
        public void Datum_plusdag_rolt_over_maand_en_jaar(string datum, string verwacht)
        {
            perceel.Utilities.Datum_plusdag(datum, out string dag);
            Assert.Equal(verwacht, dag);
        }
    }
}
