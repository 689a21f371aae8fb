// Stand-in for ScintillaNET (not the vendor's code): the event data of the events the editor
// subscribes to (CharAdded, UpdateUI, MarginClick, DwellStart/DwellEnd, Insert, BeforeDelete).
using System;
using System.Windows.Forms;

namespace ScintillaNET
{
    /// <summary>A character typed by the user.</summary>
    public class CharAddedEventArgs : EventArgs
    {
        internal CharAddedEventArgs(int ch) { Char = ch; }

        /// <summary>The character (a UTF-16 code unit).</summary>
        public int Char { get; }
    }

    /// <summary>What changed in the view.</summary>
    public class UpdateUIEventArgs : EventArgs
    {
        internal UpdateUIEventArgs(UpdateChange change) { Change = change; }

        public UpdateChange Change { get; }
    }

    /// <summary>A click in a sensitive margin.</summary>
    public class MarginClickEventArgs : EventArgs
    {
        internal MarginClickEventArgs(Keys modifiers, int position, int margin)
        {
            Modifiers = modifiers;
            Position = position;
            Margin = margin;
        }

        public Keys Modifiers { get; }

        /// <summary>Start of the clicked line.</summary>
        public int Position { get; }

        /// <summary>Index of the clicked margin.</summary>
        public int Margin { get; }
    }

    /// <summary>The mouse rested (or stopped resting) over the text.</summary>
    public class DwellEventArgs : EventArgs
    {
        internal DwellEventArgs(int position, int x, int y)
        {
            Position = position;
            X = x;
            Y = y;
        }

        /// <summary>Nearest character position, or -1.</summary>
        public int Position { get; }

        /// <summary>Client coordinates of the mouse.</summary>
        public int X { get; }

        public int Y { get; }
    }

    /// <summary>A change about to be made: the position and the text concerned.</summary>
    public class BeforeModificationEventArgs : EventArgs
    {
        internal BeforeModificationEventArgs(int position, string text)
        {
            Position = position;
            Text = text;
        }

        /// <summary>Character position of the change.</summary>
        public int Position { get; }

        /// <summary>Text inserted or deleted.</summary>
        public string Text { get; }
    }

    /// <summary>A change that was made. It is also a <see cref="BeforeModificationEventArgs"/>,
    /// which is how the editor reads it.</summary>
    public class ModificationEventArgs : BeforeModificationEventArgs
    {
        internal ModificationEventArgs(int position, string text)
            : base(position, text)
        {
        }
    }
}
