/*
 * A bindable entry pairing a description and code with an Aantal kept as text; only Aantal raises
 * PropertyChanged, and it starts as an empty string.
 */
using System.ComponentModel;

namespace RalsaTec
{
	public class Verontreiniging : INotifyPropertyChanged
	{
		private string _aantal = string.Empty;

		public string Omschrijving { get; set; }
		public string Code { get; set; }
		public string Aantal
		{
			get { return _aantal; }
			set
			{
				_aantal = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Aantal"));
			}
		}

    public event PropertyChangedEventHandler PropertyChanged;
	}
}
