namespace NorveLor.Meters.MRP.MRP201
{
    /// <summary>
    /// Dodatkowa struktura potrzebna jedynie w pętli while.
    /// Wielokrotne testowanie
    /// </summary>
    internal struct RCD_SHAPE_FLAGS
    {
        public bool Done_Plus;
        public bool Done_Min;
        public bool RCD_Plus;
        public bool RCD_Min;
    }
}
