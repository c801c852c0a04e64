/*
 * Stores a selected span of code as a start anchor and an end anchor, and converts it to and from
 * a semicolon-separated string. Each anchor holds a line number, a line hash, a horizontal
 * position and a list of (hash, offset) pairs. ToString always writes the versioned layout. The
 * string constructor compares the first token with CodeSnapSettings.Version and reads either that
 * layout or an older one that has only a line number and a flat pair list. Both readers share
 * ReadHashOffsetPairs, which stops at CodeSnapSettings.Separator.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.Models
{
    public class CodeSnap
    {
        private int startLineNo;
        private int startLineHash;
        private int horizontalStartPosition;
        private int endLineNo;
        private int endLineHash;
        private int horizontalEndPosition;
        /// <summary>
        /// Each pair is (hash, offset); the text form writes the key and then the value as two
        /// separate tokens.
        /// </summary>
        private KeyValuePair<int, int>[] startHashOffsetPairs;
        private KeyValuePair<int, int>[] endHashOffsetPairs;

        /// <summary>
        /// A null string leaves every field at its default, including null pair arrays.
        /// string.Split returns at least one element, so the length check holds for any non-null
        /// text.
        /// </summary>
        public CodeSnap(string text)
        {
            if (text != null)
            {
                string[] result = text.Split(';');
                if (result.Length > 0)
                {
                    if (result[0].ToUpperInvariant() == CodeSnapSettings.Version)
                        InitializeInternal41(result);
                    else
                        InitializeInternal(result);
                }
            }
        }

        public CodeSnap(int lineNoStart, int startLineHash, int horizontalStartPosition, KeyValuePair<int, int>[] startHashOffsetPairs, int lineNoEnd, int endLineHash, int horizontalEndPosition, KeyValuePair<int, int>[] endHashOffsetPairs)
        {
            this.startLineNo = lineNoStart;
            this.startLineHash = startLineHash;
            this.horizontalStartPosition = horizontalStartPosition;
            this.startHashOffsetPairs = startHashOffsetPairs;

            this.endLineNo = lineNoEnd;
            this.endLineHash = endLineHash;
            this.horizontalEndPosition = horizontalEndPosition;
            this.endHashOffsetPairs = endHashOffsetPairs;
        }

        public KeyValuePair<int, int>[] StartHashOffsetPairs
        {
            get { return startHashOffsetPairs; }
        }

        public KeyValuePair<int, int>[] EndHashOffsetPairs
        {
            get { return endHashOffsetPairs; }
        }

        public int AbsoluteStartLine
        {
            get { return startLineNo; }
        }

        public int StartLineHash
        {
            get { return startLineHash; }
        }

        public int HorizontalStartPosition
        {
            get { return horizontalStartPosition; }
        }

        public int AbsoluteEndLine
        {
            get { return endLineNo; }
        }

        public int EndLineHash
        {
            get { return endLineHash; }
        }

        public int HorizontalEndPosition
        {
            get { return horizontalEndPosition; }
        }

        /// <summary>
        /// Produces
        /// Version;startLine;startHash;startPos;pairs;Separator;endLine;endHash;endPos;pairs;Separator.
        /// For example, start (10, 123, 4) with the pair (5, -1) and end (12, 456, 0) with no pairs
        /// gives Version;10;123;4;5;-1;Separator;12;456;0;Separator, which InitializeInternal41
        /// reads back to the same values.
        /// </summary>
        public override string ToString()
        {
            StringBuilder strb = new StringBuilder(CodeSnapSettings.Version);
            strb.Append(';');
            {
                int[] intArray = new int[] { startLineNo, startLineHash, horizontalStartPosition };
                strb.Append(string.Join(";", intArray));
                strb.Append(';');

                List<int> pairs = new List<int>();

                foreach (var pair in StartHashOffsetPairs)
                {
                    pairs.Add(pair.Key);
                    pairs.Add(pair.Value);
                }

                strb.Append(string.Join(";", pairs));
                // The delimiter after the pairs is written only when there are pairs, because the
                // line numbers already ended with a semicolon; an empty list therefore adds
                // nothing before the separator.
                if (pairs.Count > 0)
                    strb.Append(';');
            }
            strb.Append(CodeSnapSettings.Separator);
            strb.Append(';');

            {
                int[] intArray = new int[] { endLineNo, endLineHash, horizontalEndPosition };
                strb.Append(string.Join(";", intArray));
                strb.Append(';');

                List<int> pairs = new List<int>();
                foreach (var pair in EndHashOffsetPairs)
                {
                    pairs.Add(pair.Key);
                    pairs.Add(pair.Value);
                }
                strb.Append(string.Join(";", pairs));
                if (pairs.Count > 0)
                    strb.Append(';');
                // No semicolon follows the closing separator, so after Split it is the last token.
                strb.Append(CodeSnapSettings.Separator);

                return strb.ToString();
            }
        }

        /// <summary>
        /// Walks tokens two at a time from startIndex and sets lastIndex to the position of the
        /// first Separator token, or leaves it 0 when none is met. A pair whose two tokens don't
        /// both parse as int is skipped but still consumes two tokens. The loop needs i + 1 in
        /// range, so a Separator in the very last token is not seen; for the end block written by
        /// ToString this just yields an empty list.
        /// </summary>
        private static List<KeyValuePair<int, int>> ReadHashOffsetPairs(string[] words, int startIndex, out int lastIndex)
        {
            lastIndex = 0;
            List<KeyValuePair<int, int>> pair = new List<KeyValuePair<int, int>>();
            for (int i = startIndex; i < words.Length - 1; i += 2)
            {
                if (words[i] == CodeSnapSettings.Separator)
                {
                    lastIndex = i;
                    break;
                }
                int hash, offset;
                if (int.TryParse(words[i], out hash) &&
                     int.TryParse(words[i + 1], out offset))
                    pair.Add(new KeyValuePair<int, int>(hash, offset));
            }
            return pair;
        }

        /// <summary>
        /// Reads the older layout: a line number followed by hash/offset pairs. That one line
        /// number serves as both start and end, and the hashes and horizontal positions stay 0.
        /// </summary>
        private void InitializeInternal(string[] words)
        {
            int.TryParse(words[0], out startLineNo);
            endLineNo = startLineNo;

            int lastIndex;
            List<KeyValuePair<int, int>> pairStartAndEnd = ReadHashOffsetPairs(words, 1, out lastIndex);

            List<KeyValuePair<int, int>> negPairs = new List<KeyValuePair<int, int>>();
            List<KeyValuePair<int, int>> posPairs = new List<KeyValuePair<int, int>>();

            // Pairs with a non-negative offset go to the start array and pairs with a non-positive
            // offset go to the end array, so an offset of 0 lands in both. For 7;11;2;22;0;33;-1
            // the start pairs are (11,2),(22,0) and the end pairs are (22,0),(33,-1).
            foreach (var pair in pairStartAndEnd)
            {
                if (pair.Value >= 0)
                {
                    negPairs.Add(pair);
                }
                if (pair.Value <= 0)
                {
                    posPairs.Add(pair);
                }
            }
            startHashOffsetPairs = negPairs.ToArray();
            endHashOffsetPairs = posPairs.ToArray();
        }

        /// <summary>
        /// words[0] holds the version token, so the start fields begin at index 1. The index of the
        /// first Separator then locates the end fields at lastIndex + 1 to lastIndex + 3.
        /// </summary>
        private void InitializeInternal41(string[] words)
        {
            int.TryParse(words[1], out startLineNo);
            int.TryParse(words[2], out startLineHash);
            int.TryParse(words[3], out horizontalStartPosition);

            int lastIndex;
            List<KeyValuePair<int, int>> pair = ReadHashOffsetPairs(words, 4, out lastIndex);
            // When no separator was found, the parsed start pairs are dropped and lastIndex stays
            // 0. The end line, hash and position are then read from words[1] to words[3], the same
            // tokens as the start fields.
            if (lastIndex > 0)
                startHashOffsetPairs = pair.ToArray();
            else
                startHashOffsetPairs = new KeyValuePair<int, int>[0];

            // int.TryParse writes 0 on failure, so an unparseable number becomes 0 instead of
            // raising an exception.
            int.TryParse(words[lastIndex + 1], out endLineNo);
            int.TryParse(words[lastIndex + 2], out endLineHash);
            int.TryParse(words[lastIndex + 3], out horizontalEndPosition);

            pair = ReadHashOffsetPairs(words, lastIndex + 4, out lastIndex);
            endHashOffsetPairs = pair.ToArray();
        }
    }
}
