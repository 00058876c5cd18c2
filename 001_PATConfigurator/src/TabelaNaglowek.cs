/*
 * Describes a table header as rows of cells, each row with its own height. It gives the top offset
 * of a row and the height of a cell spanning several rows. Total height is the sum of all row
 * heights and total width is the widest row's cell widths added up.
 */
using System;
using System.Collections.Generic;

internal class TabelaNaglowek
{
    public List<Wiersz> wiersze;
    public List<int> szerokosci_kolumn;

    /// <summary>
    /// Adds up the heights of the rows above the given one. With heights 10, 12 and 8, row 2 starts
    /// at 22. An index past the last row gives 0.
    /// </summary>
    public int DajPozycjeTop(int numerwiersza)
    {
        int top = 0;
        if (numerwiersza < wiersze.Count)
        {
            for (int i = 0; i < numerwiersza; i++)
            {
                top += wiersze[i].Wysokosc_wiersza;
            }
        }
        return top;
    }

    /// <summary>
    /// Here hspan counts rows downward from numer_wiersza. With heights 10, 12 and 8, row 0 with
    /// span 5 is clamped to three rows and gives 30. A span of 1 or the last row gives that row's
    /// own height, and a span of zero or less gives 0.
    /// </summary>
    public int DajWysokoscKolumny(int hspan, int numer_wiersza)
    {
        if (hspan <= 0) return 0;
        if (hspan == 1 || numer_wiersza > wiersze.Count - 2) return wiersze[numer_wiersza].Wysokosc_wiersza;

        int koniec = numer_wiersza + hspan;
        if (koniec > wiersze.Count) koniec = wiersze.Count;

        int wysokosc = 0;
        for (int i = numer_wiersza; i < koniec; i++)
        {
            wysokosc += wiersze[i].Wysokosc_wiersza;
        }
        return wysokosc;
    }

    public int Wysokosc
    {
        get
        {
            int wysokosc = 0;
            foreach (Wiersz wiersz in wiersze)
            {
                wysokosc += wiersz.Wysokosc_wiersza;
            }
            return wysokosc;
        }
    }

    public int Szerokosc
    {
        get
        {
            int szerokosc = 0;
            foreach (Wiersz wiersz in wiersze)
            {
                int szerokoscWiersza = wiersz.Szerokosc_wiersza;
                if (szerokoscWiersza > szerokosc) szerokosc = szerokoscWiersza;
            }
            return szerokosc;
        }
    }

    public class Wiersz
    {
        public List<Kolumna> kolumny;

        public int Szerokosc_wiersza
        {
            get
            {
                int szerokosc = 0;
                foreach (Kolumna kolumna in kolumny)
                {
                    szerokosc += kolumna.width;
                }
                return szerokosc;
            }
        }

        /// <summary>
        /// Default row height of 10 until a caller sets it.
        /// </summary>
        public int Wysokosc_wiersza = 10;

        public class Kolumna
        {
            public int width;
            public int hspan;
            public int vspan;
            public bool pionowo;
            public string symbol = "";
            public string opis = "";
            public string name = "";
            public string db_value = "";
            public float fontSize = 12f;
        }
    }
}
