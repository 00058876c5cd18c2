/*
 * Holds one measured item: an identificator, a text value, a float value, a display name and a
 * subtitle. Each new Result gets its own SubscriptSubtitle, so Subtitle is not null until it is
 * set. BT120 fills Identificator and Value while parsing, and later sets Name from header names
 * looked up by identificator.
 */
using static NorveLor.Structures.Base.MemoryStructure;
using NorveLor.Structures.TextHandlers;

namespace NorveLor.Structures.Base
{
    public class Result
    {
        private ResultIdentificator _identificator;
        private SubscriptSubtitle _subtitle;
        private string _value;
        private float _valueReal;

        private string _Name;
        public ResultIdentificator Identificator
        {
            get { return _identificator; }
            set { _identificator = value; }
        }
        public SubscriptSubtitle Subtitle
        {
            get { return _subtitle; }
            set { _subtitle = value; }
        }
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }
        public float ValueReal
        {
            get { return _valueReal; }
            set { _valueReal = value; }
        }
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public Result()
        {
            _subtitle = new SubscriptSubtitle();
        }
    }
}
