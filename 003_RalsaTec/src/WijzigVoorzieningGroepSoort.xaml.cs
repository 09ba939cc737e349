#pragma warning disable CS8601
#pragma warning disable CS8602
#pragma warning disable CS8604
#pragma warning disable CS8618

using System.Linq;

namespace RalsaTec
{ // Naamruimte
    public partial class WijzigVoorzieningGroepSoort : MahApps.Metro.Controls.MetroWindow, System.ComponentModel.INotifyPropertyChanged // Klasse
    { // Klasse
        /// <summary>
        /// Dialog to pick a new group, type and variant for a facility. The pickers bind two-way to
        /// the properties below, and the overview of starting values is rebuilt in code on every
        /// type change.
        /// </summary>
        private SysteemOnderdeelGroep _systeemOnderdeelGroep; // Variabele
        private SysteemOnderdeelSoort _systeemOnderdeelSoort; // Variabele
        private SysteemOnderdeelVariant _systeemOnderdeelVariant = new(); // Variabele
        private bool _variant = true; // Variabele

        private int Niveau = 0; // Variabele

        public VoorzieningGroep VoorzieningGroep { get; set; } // Eigenschap ophalen/instellen
        public VoorzieningGroep VoorzieningGroepDefault { get; set; } // Eigenschap ophalen/instellen

        public SysteemOnderdeelGroep SysteemOnderdeelGroep
        { // Eigenschap ophalen/instellen
            get { return this._systeemOnderdeelGroep; } // Eigenschap ophalen
            set // Eigenschap instellen
            { // Eigenschap instellen
                this._systeemOnderdeelGroep = value; // Zet variabele
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(this.SysteemOnderdeelGroep)));
            } // Eigenschap instellen
        } // Eigenschap ophalen/instellen

        public SysteemOnderdeelSoort SysteemOnderdeelSoort
        { // Eigenschap ophalen/instellen
            get { return this._systeemOnderdeelSoort; } // Eigenschap ophalen
            set // Eigenschap instellen
            { // Eigenschap instellen
                this._systeemOnderdeelSoort = value; // Zet variabele
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(this.SysteemOnderdeelSoort)));
            } // Eigenschap instellen
        } // Eigenschap ophalen/instellen

        public SysteemOnderdeelVariant SysteemOnderdeelVariant
        { // Eigenschap ophalen/instellen
            get { return this._systeemOnderdeelVariant; } // Eigenschap ophalen
            set // Eigenschap instellen
            { // Eigenschap instellen
                this._systeemOnderdeelVariant = value; // Zet variabele
                // Raising the change lets the bindings whose path starts at
                // SysteemOnderdeelVariant pick up the new variant.
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(this.SysteemOnderdeelVariant)));
            } // Eigenschap instellen
        } // Eigenschap ophalen/instellen

        public bool Variant
        { // Eigenschap ophalen/instellen
            get { return this._variant; } // Eigenschap ophalen
            set // Eigenschap instellen
            { // Eigenschap instellen
                this._variant = value; // Zet variabele
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(this.Variant)));
            } // Eigenschap instellen
        } // Eigenschap ophalen/instellen

        public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged; // Openbaar gebruik van variabele

        public WijzigVoorzieningGroepSoort(VoorzieningGroep Groep)
        { // Constructor
            InitializeComponent(); // Start venster
            this.VoorzieningGroepDefault = Groep; // Zet variabele
            // The passed group and its Groep must not be null. Their Niveau decides which groups
            // can be chosen.
            this.Niveau = this.VoorzieningGroepDefault.Groep.Niveau; // Zet variabele
            // The caller's VoorzieningGroep is never changed. The choice is written to this copy,
            // which is filled in only when the dialog closes with true.
            this.VoorzieningGroep = new() { Omschrijving = Groep.Omschrijving, Groep = Groep.Groep, Soort = Groep.Soort }; // Zet variabele
        } // Constructor
        private void Wijzigen(object sender, System.Windows.RoutedEventArgs e)
        { // Procedure object
            var ViewModel = (ViewModel)DataContext; // Viewmodel

            // Only group and type are compared. A different variant with the same group and type
            // closes with false and returns nothing.
            if (this.VoorzieningGroepDefault.Groep.Equals(this.SysteemOnderdeelGroep) && this.VoorzieningGroepDefault.Soort.Equals(this.SysteemOnderdeelSoort)) // Controle
            { // Controle
                this.DialogResult = false; // Sluit scherm
            } // Controle
            else // Controle overig
            { // Controle overig
                this.VoorzieningGroep.Groep = this.SysteemOnderdeelGroep; // Zet variabele
                this.VoorzieningGroep.Soort = this.SysteemOnderdeelSoort; // Zet variabele
                this.VoorzieningGroep.Variant = this.SysteemOnderdeelVariant; // Zet variabele
                this.DialogResult = true; // Sluit scherm
            } // Controle overig
        } // Procedure object
        private void Annuleren(object sender, System.Windows.RoutedEventArgs e)
        { // Procedure object
            this.DialogResult = false; // Sluit scherm
        } // Procedure object
        public async System.Threading.Tasks.Task<MahApps.Metro.Controls.Dialogs.MessageDialogResult> ShowMessage(string title, string message, MahApps.Metro.Controls.Dialogs.MessageDialogStyle dialogStyle)
        { // Asynchroon proces
            var metroWindow = this; // Metrowindow

            // The accented scheme is set on this window's dialog options, so it also applies to
            // later dialogs shown on this window.
            metroWindow.MetroDialogOptions.ColorScheme = MahApps.Metro.Controls.Dialogs.MetroDialogColorScheme.Accented; // Bepaal kleurenschema

            return await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync(metroWindow, title, message, dialogStyle, metroWindow.MetroDialogOptions); // Geef resultaat terug
        } // Asynchroon proces
        private void WindowLoaded(object sender, System.Windows.RoutedEventArgs e)
        { // Procedure object
            // The DataContext must be a ViewModel by the time the window loads, because the group
            // list is read from it.
            var ViewModel = (ViewModel)DataContext; // Viewmodel

            // Only visible groups on the same level as the facility's current group become Actief.
            // The group picker binds each item's IsEnabled to Actief, so no other group can be
            // chosen. Actief is written on the shared group list and is not reset when the dialog
            // closes.
            foreach (SysteemOnderdeelGroep Groep in ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdeelGroepen) // Doorloop alle records
            { // Doorloop alle records
                if (Groep.Zichtbaar) // Controle
                { // Controle
                    if (Groep.Niveau == this.Niveau) // Controle
                    { // Controle
                        Groep.Actief = true; // Zet variabele
                    } // Controle
                    else // Controle overig
                    { // Controle overig
                        Groep.Actief = false; // Zet variabele
                    } // Controle overig
                } // Controle
                else // Controle overig
                { // Controle overig
                    Groep.Actief = false; // Zet variabele
                } // Controle overig
            } // Doorloop alle records

            // The group is set before the type because a group change resets the type to the
            // group's first type. The other order would replace the facility's own type.
            this.SysteemOnderdeelGroep = this.VoorzieningGroepDefault.Groep; // Zet variabele
            this.SysteemOnderdeelSoort = this.VoorzieningGroepDefault.Soort; // Zet variabele
        } // Procedure object
        private void SysteemOnderdeelSoortChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        { // Procedure object
            // The overview is rebuilt on every type change, so the previous rows and labels are
            // removed first.
            this.OverzichtGrid.RowDefinitions.Clear(); // Zet variabele
            this.OverzichtGrid.Children.Clear(); // Zet variabele

            if (this.SysteemOnderdeelGroep is not null && this.SysteemOnderdeelSoort is not null) // Controle
            { // Controle
                // With group and type both unchanged there is nothing to confirm, so the variant
                // picker and the confirm button are disabled.
                if (this.SysteemOnderdeelGroep.Equals(this.VoorzieningGroepDefault.Groep) && this.SysteemOnderdeelSoort.Equals(this.VoorzieningGroepDefault.Soort)) // Controle
                { // Controle
                    this.WijzigenKnop.IsEnabled = false; // Zet variabele
                    this.SysteemOnderdeelVarianten.IsEnabled = false; // Zet variabele
                } // Controle
                else // Controle overig
                { // Controle overig
                    this.WijzigenKnop.IsEnabled = true; // Zet variabele
                    this.SysteemOnderdeelVarianten.IsEnabled = true; // Zet variabele
                } // Controle overig

                // Only variants of the group whose Soort equals the type's Code are listed, and
                // the first one is preselected. With none, the overview stays empty and the window
                // keeps its current height.
                this.SysteemOnderdeelVarianten.ItemsSource = new System.Collections.ObjectModel.ObservableCollection<SysteemOnderdeelVariant>(this.SysteemOnderdeelGroep.SysteemOnderdeelVarianten.Where(Parameter => Parameter.Soort.Equals(this.SysteemOnderdeelSoort.Code))); // Zet variabele
                this.SysteemOnderdeelVariant = this.SysteemOnderdeelGroep.SysteemOnderdeelVarianten.Where(Parameter => Parameter.Soort.Equals(this.SysteemOnderdeelSoort.Code)).FirstOrDefault(); // Zet variabele

                if (this.SysteemOnderdeelVariant is not null) // Controle
                { // Controle
                    var I = 0; // Variabele

                    foreach (var SysteemOnderdeel in this.SysteemOnderdeelVariant.BeginWaarden) // Doorloop alle records
                    { // Doorloop alle records
                        foreach (var OnderdeelParameter in SysteemOnderdeel.SysteemOnderdeelParameters) // Doorloop alle records
                        { // Doorloop alle records
                            var Zichtbaar = true; // Variabele

                            // If the type has no components or none with this description, Zichtbaar
                            // stays true and every parameter counts. A matched component that is
                            // not added counts none of its parameters. Otherwise the matching
                            // parameter's Default decides, and a parameter without a match still
                            // counts.
                            if (this.SysteemOnderdeelSoort.SysteemOnderdelen is not null) // Controle
                            { // Controle
                                if (this.SysteemOnderdeelSoort.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault() is not null) // Controle
                                { // Controle
                                    if (this.SysteemOnderdeelSoort.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault().Toevoegen) // Controle
                                    { // Controle
                                        if (this.SysteemOnderdeelSoort.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault().SysteemOnderdeelParameters.Where(SubParameter => SubParameter.Code.Equals(OnderdeelParameter.Code)).FirstOrDefault() is not null) // Controle
                                        { // Controle
                                            Zichtbaar = this.SysteemOnderdeelSoort.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault().SysteemOnderdeelParameters.Where(SubParameter => SubParameter.Code.Equals(OnderdeelParameter.Code)).FirstOrDefault().Default; // Bepaal parameters
                                        } // Controle
                                    } // Controle
                                    else // Controle overig
                                    { // Controle overig
                                        Zichtbaar = false;
                                    } // Controle overig
                                } // Controle
                            } // Controle

                            if (Zichtbaar) // Controle
                            { // Controle
                                I++; // Variabele

                                // The shape parameter lowers the count depending on its starting
                                // value, for size rows that the converters below can shrink. The
                                // count uses starting values only, so changing the shape
                                // afterwards does not resize the window.
                                if (OnderdeelParameter.Code.Equals("elm_vrm")) // Controle
                                { // Controle
                                    if (this.SysteemOnderdeelGroep.Niveau.Equals(1)) // Controle
                                    { // Controle
                                        if (SysteemOnderdeel.Grondverbetering) // Controle
                                        { // Controle
                                            // TryParse leaves 0 when the text does not parse, so
                                            // an unreadable starting value is handled the same as
                                            // 0.
                                            int.TryParse(OnderdeelParameter.BeginWaarde, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var Vorm); // Script

                                            if (Vorm.Equals(0)) // Controle
                                            { // Controle
                                                I--; // Variabele
                                            } // Controle
                                        } // Controle
                                        else // Controle overig
                                        { // Controle overig
                                            // In a level 1 group without Grondverbetering the
                                            // shape parameter takes off two rows whatever its
                                            // value. That leaves its own row and one more
                                            // uncounted.
                                            I -= 2;
                                        } // Controle overig
                                    } // Controle
                                    else // Controle overig
                                    { // Controle overig
                                        int.TryParse(OnderdeelParameter.BeginWaarde, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var Vorm); // Script

                                        if (Vorm.Equals(0)) // Controle
                                        { // Controle
                                            I--; // Variabele
                                        } // Controle
                                    } // Controle overig
                                } // Controle
                            } // Controle
                        } // Doorloop alle records
                    } // Doorloop alle records

                    // Each counted parameter row is 35 high, and each added component adds a 35
                    // high heading below. For example, 2 added components with 5 counted rows give
                    // T = 5*35 + 2*35 = 245. That makes a window 565 high with an overview row of
                    // 245.
                    var T = I * 35; // Variabele

                    var J = 0; // Variabele
                    var K = 0; // Variabele

                    foreach (var SysteemOnderdeel in this.SysteemOnderdeelVariant.BeginWaarden) // Doorloop alle records
                    { // Doorloop alle records
                        // The variant's own Toevoegen applies unless the type lists a component
                        // with the same description, in which case the type's value wins.
                        var Toevoegen = SysteemOnderdeel.Toevoegen; // Instelling toevoegen

                        if (this.SysteemOnderdeelSoort.SysteemOnderdelen is not null) // Controle
                        { // Controle
                            if (this.SysteemOnderdeelSoort.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault() is not null) // Controle
                            { // Controle
                                Toevoegen = this.SysteemOnderdeelSoort.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault().Toevoegen; // Bepaal parameters
                            } // Controle
                        } // Controle

                        if (Toevoegen) // Controle
                        { // Controle
                            T += 35; // Variabele

                            this.OverzichtGrid.RowDefinitions.Add(new System.Windows.Controls.RowDefinition() { Height = new System.Windows.GridLength(35) }); // Rij

                            var LabelOnderdeel = new System.Windows.Controls.Label() { Content = SysteemOnderdeel.Omschrijving, VerticalAlignment = System.Windows.VerticalAlignment.Center, FontWeight = System.Windows.FontWeights.SemiBold, Margin = new System.Windows.Thickness(5, 0, 0, 0) }; // Tagbeschrijving

                            System.Windows.Controls.Grid.SetRow(LabelOnderdeel, J); // Zet variabele
                            System.Windows.Controls.Grid.SetColumn(LabelOnderdeel, 0); // Zet variabele

                            this.OverzichtGrid.Children.Add(LabelOnderdeel); // Zet variabele

                            J++; // Variabele

                            foreach (var OnderdeelParameter in SysteemOnderdeel.SysteemOnderdeelParameters) // Doorloop alle records
                            { // Doorloop alle records
                                var Zichtbaar = true; // Variabele

                                // Toevoegen was already checked for this component, so only
                                // Default decides here, as in the counting pass.
                                if (this.SysteemOnderdeelSoort.SysteemOnderdelen is not null) // Controle
                                { // Controle
                                    if (this.SysteemOnderdeelSoort.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault() is not null) // Controle
                                    { // Controle
                                        if (this.SysteemOnderdeelSoort.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault().SysteemOnderdeelParameters.Where(SubParameter => SubParameter.Code.Equals(OnderdeelParameter.Code)).FirstOrDefault() is not null) // Controle
                                        { // Controle
                                            Zichtbaar = this.SysteemOnderdeelSoort.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault().SysteemOnderdeelParameters.Where(SubParameter => SubParameter.Code.Equals(OnderdeelParameter.Code)).FirstOrDefault().Default; // Bepaal parameters
                                        } // Controle
                                    } // Controle
                                } // Controle

                                if (Zichtbaar) // Controle
                                { // Controle
                                    var Rij = new System.Windows.Controls.RowDefinition() { Height = new System.Windows.GridLength(35) }; // Rij

                                    var LabelParameter = new System.Windows.Controls.Label() { Content = OnderdeelParameter.Omschrijving, VerticalAlignment = System.Windows.VerticalAlignment.Center, Margin = new System.Windows.Thickness(5, 0, 0, 0) }; // Tagbeschrijving

                                    System.Windows.Controls.Grid.SetRow(LabelParameter, J); // Zet variabele
                                    System.Windows.Controls.Grid.SetColumn(LabelParameter, 0); // Zet variabele

                                    this.OverzichtGrid.Children.Add(LabelParameter); // Zet variabele

                                    var LabelEenheid = new System.Windows.Controls.Label() { Content = OnderdeelParameter.Eenheid, VerticalAlignment = System.Windows.VerticalAlignment.Center }; // Tagbeschrijving

                                    System.Windows.Controls.Grid.SetColumn(LabelEenheid, 2); // Zet variabele
                                    System.Windows.Controls.Grid.SetRow(LabelEenheid, J); // Zet variabele

                                    this.OverzichtGrid.Children.Add(LabelEenheid); // Zet variabele

                                    // The path runs through this window's SysteemOnderdeelVariant.
                                    // The values shown are therefore the ones Wijzigen passes on
                                    // as the new variant.
                                    var Text = new System.Windows.Data.Binding() { Source = this, Path = new System.Windows.PropertyPath("SysteemOnderdeelVariant.BeginWaarden[" + K + "].SysteemOnderdeelParameters[" + SysteemOnderdeel.SysteemOnderdeelParameters.IndexOf(OnderdeelParameter) + "].BeginWaarde"), UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged, Mode = System.Windows.Data.BindingMode.TwoWay }; // Script

                                    var Label = new System.Windows.Controls.Label() { FontWeight = System.Windows.FontWeights.SemiBold, VerticalAlignment = System.Windows.VerticalAlignment.Center }; // Label

                                    // The shape value is shown through VormConverter with the
                                    // group's Vormen when the group has a component of that
                                    // description, and as the raw value otherwise.
                                    if (OnderdeelParameter.Code.Equals("elm_vrm")) // Controle
                                    { // Controle
                                        if (this.SysteemOnderdeelGroep.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault() is not null) // Controle
                                        { // Controle
                                            var ElementVormen = new System.Windows.Data.Binding() { Source = this.SysteemOnderdeelGroep.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault(), Path = new System.Windows.PropertyPath("Vormen"), Mode = System.Windows.Data.BindingMode.TwoWay, UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged }; // Variabele

                                            var MultiBindingVorm = new System.Windows.Data.MultiBinding() { Mode = System.Windows.Data.BindingMode.TwoWay, UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged, Converter = new VormConverter() }; // Variabele

                                            MultiBindingVorm.Bindings.Add(ElementVormen); // Zet variabele
                                            MultiBindingVorm.Bindings.Add(Text); // Zet variabele

                                            Label.SetBinding(System.Windows.Controls.Label.ContentProperty, MultiBindingVorm); // Zet variabele
                                        } // Controle
                                        else // Controle overig
                                        { // Controle overig
                                            Label.SetBinding(System.Windows.Controls.Label.ContentProperty, Text); // Zet variabele
                                        } // Controle overig
                                    } // Controle
                                    else // Controle overig
                                    { // Controle overig
                                        Label.SetBinding(System.Windows.Controls.Label.ContentProperty, Text); // Zet variabele
                                    } // Controle overig

                                    // Size fields follow the shape only when the same component
                                    // also has a shape parameter. Their row height and the
                                    // visibility of all three labels then follow the shape value,
                                    // through one converter chosen per code.
                                    if (OnderdeelParameter.Code.Equals("elm_tal") || OnderdeelParameter.Code.Equals("elm_bre") || OnderdeelParameter.Code.Equals("elm_hoo") || OnderdeelParameter.Code.Equals("elm_dia") || OnderdeelParameter.Code.Equals("elm_bod")) // Controle
                                    { // Controle
                                        // BeginWaarden[K] is the component of the current loop
                                        // pass.
                                        if (this.SysteemOnderdeelVariant.BeginWaarden[K].SysteemOnderdeelParameters.Where(Parameter => Parameter.Code.Equals("elm_vrm")).FirstOrDefault() is not null) // Controle
                                        { // Controle
                                            var MultiBindingHoogte = new System.Windows.Data.MultiBinding() { UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged, Mode = System.Windows.Data.BindingMode.TwoWay, Converter = new HoogteConverter() }; // Variabele

                                            var MultiBindingBool = new System.Windows.Data.MultiBinding() { UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged, Mode = System.Windows.Data.BindingMode.TwoWay, Converter = new BoolStringVisibilityConverter() }; // Variabele

                                            var VormIndex = this.SysteemOnderdeelVariant.BeginWaarden[K].SysteemOnderdeelParameters.IndexOf(this.SysteemOnderdeelVariant.BeginWaarden[K].SysteemOnderdeelParameters.Where(Parameter => Parameter.Code.Equals("elm_vrm")).FirstOrDefault()); // Variabele

                                            var BeginWaarde = new System.Windows.Data.Binding() { Source = this, Path = new System.Windows.PropertyPath("SysteemOnderdeelVariant.BeginWaarden[" + K + "].SysteemOnderdeelParameters[" + VormIndex + "].BeginWaarde"), ValidatesOnExceptions = true, UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged, Mode = System.Windows.Data.BindingMode.TwoWay }; // Startwaarde

                                            if (OnderdeelParameter.Code.Equals("elm_tal")) // Controle
                                            { // Controle
                                                BeginWaarde.Converter = new TrapeziumConverter(); // Converteer
                                            } // Controle
                                            else if (OnderdeelParameter.Code.Equals("elm_hoo") || OnderdeelParameter.Code.Equals("elm_bre")) // Controle overig
                                            { // Controle overig
                                                BeginWaarde.Converter = new IntBoolInverseConverter(); // Converteer
                                            } // Controle overig
                                            else if (OnderdeelParameter.Code.Equals("elm_dia") || OnderdeelParameter.Code.Equals("elm_bod")) // Controle overig
                                            { // Controle overig
                                                BeginWaarde.Converter = new IntBoolConverter(); // Converteer
                                            } // Controle overig

                                            MultiBindingHoogte.Bindings.Add(BeginWaarde); // Zet variabele
                                            MultiBindingBool.Bindings.Add(BeginWaarde); // Zet variabele

                                            Rij.SetBinding(System.Windows.Controls.RowDefinition.HeightProperty, MultiBindingHoogte); // Zet variabele

                                            LabelParameter.SetBinding(System.Windows.Controls.Label.VisibilityProperty, MultiBindingBool); // Zet variabele
                                            Label.SetBinding(System.Windows.Controls.Label.VisibilityProperty, MultiBindingBool); // Zet variabele
                                            LabelEenheid.SetBinding(System.Windows.Controls.Label.VisibilityProperty, MultiBindingBool); // Zet variabele
                                        } // Controle
                                    } // Controle

                                    System.Windows.Controls.Grid.SetColumn(Label, 1); // Zet variabele
                                    System.Windows.Controls.Grid.SetRow(Label, J); // Zet variabele

                                    this.OverzichtGrid.Children.Add(Label); // Zet variabele

                                    this.OverzichtGrid.RowDefinitions.Add(Rij); // Zet variabele

                                    J++; // Variabele
                                } // Controle
                            } // Doorloop alle records
                        } // Controle

                        // K advances for every component, added or not, because the binding paths
                        // use it as the index into BeginWaarden. Advancing it only for shown
                        // components would bind fields to the wrong component.
                        K++; // Variabele
                    } // Doorloop alle records

                    // 320 is the height from the XAML, where the overview row is 0, so the
                    // overview is added on top of it.
                    this.Height = 320 + T; // Venster hoogte
                    this.OverzichtRij.Height = new System.Windows.GridLength(T); // Hoogte
                } // Controle
            } // Controle
        } // Procedure object
        private void SysteemOnderdeelGroepChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        { // Procedure object
            if (this.SysteemOnderdeelGroep is not null) // Controle
            { // Controle
                // An empty type list gives null, for which the type handler builds no overview.
                this.SysteemOnderdeelSoort = this.SysteemOnderdeelGroep.SysteemOnderdeelSoorten.FirstOrDefault(); // Zet variabele
            } // Controle
        } // Procedure object
    } // Klasse
} // Naamruimte
#pragma warning restore CS8618
#pragma warning restore CS8604
#pragma warning restore CS8602
#pragma warning restore CS8601
