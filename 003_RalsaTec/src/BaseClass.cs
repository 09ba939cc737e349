namespace RalsaTec
{
    /// <summary>
    /// Values of Rekentool.Type that MainWindow selects tools by.
    /// </summary>
    public static class BaseClass
    {
        public static class MainWindowRekentoolOnderdeel
        {
            /// <summary>
            /// The tools whose components (SysteemOnderdelen) carry default parameters, edited in
            /// the defaults flyout and kept in _defaults/&lt;code&gt;.xml.
            /// </summary>
            public const int Grietparameters = 1;
        }
    }
}
