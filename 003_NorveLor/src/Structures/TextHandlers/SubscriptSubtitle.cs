/*
 * Represents text as an ordered list of runs, each flagged as subscript or not, so mixed normal
 * and subscript text keeps its order.
 */
using System.Collections.Generic;

namespace NorveLor.Structures.TextHandlers
{
    public class TextEntity
    {
        private bool _isSubscript;
        private string _text;

        public bool IsSubscript
        {
            get { return _isSubscript; }
            set { _isSubscript = value; }
        }

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public TextEntity(string text, bool isSubscript)
        {
            _text = text;
            _isSubscript = isSubscript;
        }
    }

    public class SubscriptSubtitle
    {
        private List<TextEntity> _texts;

        public List<TextEntity> Texts
        {
            get { return _texts; }
            set { _texts = value; }
        }

        public SubscriptSubtitle()
        {
            // Texts starts as an empty list. The order of the runs is the order of the list.
            _texts = new List<TextEntity>();
        }
    }
}
