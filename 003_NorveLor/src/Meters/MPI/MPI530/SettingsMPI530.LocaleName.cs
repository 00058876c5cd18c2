/*
 * Holds fixed name tables, two per language: one for objects and one for points, each with twelve
 * entries. SettingsMPI530.GetConfig picks one pair from the meter language. GetObject and GetPoint
 * then index the chosen array with a Locale record's ID. Position i must therefore name the same
 * place in every language, and an ID above 11 throws.
 */
namespace NorveLor.Meters.MPI.MPI530
{
    internal class LocaleName
    {
        /// <summary>
        /// All members are static, so an instance carries no state.
        /// </summary>
        public LocaleName()
        {

        }

        /// <summary>
        /// Polish pair, chosen for Language.pol.
        /// </summary>
        public readonly static string[] PolishObject = {"Pokój","Budynek","Rozdzielnia","Piętro","Parter","Hala",
            "Hol","Biuro","Salon","Korytarz","Pomieszczenie","Magazyn" };
        public readonly static string[] PolishPoint = {"Szyna","Złącze kontrolne","Obwód", "Zacisk", "Bednarka", "Rozdzielnica",
            "Uziom", "Połączenie wyrównawcze", "Oprawa oświetleniowa", "Belka montażowa", "Gniazdo", "Kabel" };

		/// <summary>
		/// English is also the fallback in GetConfig for every language without its own pair here,
		/// unknown included.
		/// </summary>
		public readonly static string[] EnglishObject = {"Apartment", "Building", "Electrical substation", "Floor", "Ground floor", "Hall",
			"Lobby", "Office", "Parlor", "Passageway", "Room", "Stockroom" };
		public readonly static string[] EnglishPoint = {"Bus","Check connector", "Circut","Clamp", "Cooperage",
            "Distribution board", "Earth electrode", "Equipotential bonding", "Light fixture", "Mounting bar","Socket","Wire" };

		public readonly static string[] GermanObject = {"Wohnung", "Gebäude", "Unterverteilung", "Stockwerk", "Erdgeschoss", "Halle",
            "Empfang", "Büro", "Salon", "Durchgang", "Zimmer", "Lagerhaus"};
		public readonly static string[] GermanPoint = { "Anschluss", "Stecker prüfen", "Stromkreis", "Zange", "Böttcherei", "Verteiler",
            "Erdspiess", "Potentialausgleich","Lichtinstallation", "Befestigungsschiene", "Steckdose", "Kabel"};

		public readonly static string[] CzechObject = {"Byt", "Budova", "Rozvodna", "Patro", "Přízemí", "Hala",
            "Vestibul", "Kancelář", "Síň", "Průjezd", "Pokoj","Sklad" };
		public readonly static string[] CzechPoint = { "Sběrnice", "Zkontrolujte konektor", "Obvod", "Kleště", "Zemnící pás", "Rozvaděč",
            "Zemní elektroda", "Ochranné pospojování", "Svítidla", "Montážní lišta", "Zásuvka", "Drát"};

		public readonly static string[] GreekObject = {"Διαμέρισμα", "Κτίριο", "Ηλεκτρικός Υποσταθμός", "Όροφος", "Ισόγειο", "Χόλ",
            "Υποδοχή", "Γραφείο", "Σαλόνι", "Διάδρομος", "Υπνοδωμάτιο", "Αποθήκη"};
		public readonly static string[] GreekPoint = {"Μεταφορέας(bus)", "Έλεγχος σύνδεσης", "Κύκλωμα", "Τσιμπίδα", "Βαρελοποιείο", "Πίνακας διανομής",
            "Ηλεκτρόδιο γείωσης", "Μπάρα ισοδυναμικών συνδέσεων", "Φωτιστικό", "Μπάρα τοποθέτησης", "Πρίζα", "Καλώδιο"};

        /// <summary>
        /// Order must match the other arrays, since a stored ID picks an entry by position only.
        /// </summary>
        public readonly static string[] RomanianObject =  {"Apartament", "Clădire", "Substație Electrică", "Etaj", "Parter", "Clădire",
            "Hol", "Birou", "Salon", "Culoar", "Cameră", "Arhivă"};
        public readonly static string[] RomanianPoint =  {"Bus", "Verificați conector", "Circuit", "Clește", "Platbandă", "Tablou distribuție",
            "Elect. leg. la pam.", "Legătură echipotențial", "Loc de lampă", "Bară de montaj", "Priză", "Fire"};

    }
}
