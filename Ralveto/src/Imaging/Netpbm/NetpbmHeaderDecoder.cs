/*
 * Parses a Netpbm text header one character at a time with a state machine. The caller feeds
 * characters through FeedInput until FoundValidHeader turns true, while the current State handles
 * each character and may swap in the next state. Parsed values are written straight into the
 * INetpbmHeader given to the constructor in the fixed order width, height, maximum intensity, and
 * comments are added to its Tags.
 */
using System;
using System.Text;

namespace Ralveto.Imaging.Netpbm
{
    class NetpbmHeaderDecoder
    {
        /// <summary>
        /// Each state reads and changes the decoder through context, and moves on by storing a
        /// newly built state in context.state.
        /// </summary>
        internal abstract class State
        {
            protected NetpbmHeaderDecoder context;
            public abstract void TryHandle(char c);
            protected State(NetpbmHeaderDecoder context)
            {
                this.context = context;
            }
        }

        private enum AsciiHeaderEntry { Width, Height, MaxIntensity }

        private class MagicNumberState : State
        {
            bool checkForLetter = true;
            public MagicNumberState(NetpbmHeaderDecoder context) : base(context)
            {

            }
            /// <summary>
            /// Expects 'P' and then one of the two magic digits from the constructor, 'P5' or 'P2'
            /// for PGMImage. The digit becomes the header's magic number, and any other character
            /// throws FormatException.
            /// </summary>
            public override void TryHandle(char c)
            {
                if (checkForLetter && c == 'P')
                {
                    this.checkForLetter = !checkForLetter;
                }
                else if(c == context.binMagicNumber || c == context.asciiMagicNumber)
                {
                    context.header.MagicNumber = c;
                    context.state = new WhiteSpaceFilteringState(context);
                }
                else
                {
                    throw new FormatException("Invalid magic number.");
                }
            }
        }

        private class WhiteSpaceFilteringState : State
        {
            private StringBuilder strBuilder = new StringBuilder();
            public WhiteSpaceFilteringState(NetpbmHeaderDecoder context) : base(context)
            {

            }
            /// <summary>
            /// Between fields, whitespace is skipped and '#' opens a comment. A digit starts a
            /// number and is passed to AsciiDecodingState so it is not lost.
            /// </summary>
            public override void TryHandle(char c)
            {
                if (c == '#')
                {
                    context.state = new FetchCommentState(context);
                }
                else if (Char.IsWhiteSpace(c))
                {
                    return;
                }
                else if (Char.IsDigit(c))
                {
                    context.state = new AsciiDecodingState(context, c);
                }
                else
                {
                    throw new FormatException("Corrupted header data. A whitespace or # character was expected");
                }
            }
        }

        private class FetchCommentState : State
        {
            private bool isLastComment;
            private StringBuilder strBuilder = new StringBuilder();

            public FetchCommentState(NetpbmHeaderDecoder context) : base(context)
            {

            }

            public FetchCommentState(NetpbmHeaderDecoder context, bool isLastComment) : this(context)
            {
                this.isLastComment = isLastComment;
            }

            /// <summary>
            /// Collects everything up to a CR or LF as one tag. With a CRLF ending, the LF then
            /// reaches WhiteSpaceFilteringState and is skipped.
            /// </summary>
            public override void TryHandle(char c)
            {
                if (c == '\n' || c == '\r')
                {
                    context.header.Tags.Add(strBuilder.ToString());
                    //if it is the last comment and no space that separate it from the header entries, then the header is done
                    context.FoundValidHeader = isLastComment;
                    context.state = new WhiteSpaceFilteringState(context);
                }
                else
                {
                    strBuilder.Append(c);
                }
            }
        }

        //Width, Height, MaxIntensity

        private class AsciiDecodingState : State
        {
            private StringBuilder strBuilder = new StringBuilder();
            public AsciiDecodingState(NetpbmHeaderDecoder context, char c) : base(context)
            {
                this.strBuilder.Append(c);
            }
            public override void TryHandle(char c)
            {
                // Assigned only inside the else-if test, which runs after IsWhiteSpace fails, so
                // it is true just when '#' ended the number.
                Boolean fetchComment = false;

                if (Char.IsDigit(c))
                {
                    strBuilder.Append(c);
                }
                else if (Char.IsWhiteSpace(c) || (fetchComment = (c == '#')))
                {
                    // A run of digits too large for Int32 makes Int32.Parse throw.
                    Int32 result = Int32.Parse(strBuilder.ToString());
                    switch (context.whatToFecth)
                    {
                        case AsciiHeaderEntry.Width:
                            context.header.Width = result;
                            context.whatToFecth = AsciiHeaderEntry.Height;
                            break;
                        case AsciiHeaderEntry.Height:
                            context.header.Height = result;
                            context.whatToFecth = AsciiHeaderEntry.MaxIntensity;
                            break;
                        // The single whitespace after the maximum ends the header, so the next
                        // byte the caller reads is the first data byte. A '#' here instead lets
                        // one more comment run before the header counts as complete.
                        case AsciiHeaderEntry.MaxIntensity:
                            context.header.MaxIntensity = result;
                            context.whatToFecth = AsciiHeaderEntry.Width;
                            if (!fetchComment)
                                context.FoundValidHeader = true;
                            else
                                context.state = new FetchCommentState(context, true);
                            // Returns early so the state chosen above is not overwritten by the
                            // general transition below.
                            return;
                        default:
                            break;
                    }
                    context.state = fetchComment ? (State)new FetchCommentState(context) : (State)new WhiteSpaceFilteringState(context);
                }
                else
                {
                    throw new FormatException("Other character ocurrence when whitespace or comment is expected.");
                }
            }
        }

        State state;
        // Per decoder, so a header refused half-way does not shift the next image's fields.
        AsciiHeaderEntry whatToFecth = AsciiHeaderEntry.Width;
        INetpbmHeader header;
        char binMagicNumber;
        char asciiMagicNumber;

        public NetpbmHeaderDecoder(INetpbmHeader header, char binMagicNumber, char asciiMagicNumber)
        {
            this.state = new MagicNumberState(this);
            this.header = header;
            this.binMagicNumber = binMagicNumber;
            this.asciiMagicNumber = asciiMagicNumber;
        }

        /// <summary>
        /// Set only by the nested states after the maximum intensity and its terminator, or the
        /// comment following it, have been read.
        /// </summary>
        public Boolean FoundValidHeader
        {
            get;
            private set;
        }

        public void FeedInput(char c)
        {
            this.state.TryHandle(c);
        }
    }
}
