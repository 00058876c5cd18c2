/*
 * Makes an MRU30 meter that reports itself as the MRU12 model and keeps all other inherited
 * behaviour.
 */
using System.Windows;
using static System.Windows.Forms.VisualStyles.VisualStyleElement;

namespace NorveLor.Meters
{
    internal class MRU12 : MRU30
    {
        public MRU12() : base()
        {

            _model = Meter.MeterModel.MRU12;
        }
    }
}
