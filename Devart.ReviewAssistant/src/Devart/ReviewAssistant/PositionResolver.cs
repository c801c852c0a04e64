/*
 * Maps review comments onto the current text of a file by line fingerprints. Each line is hashed
 * with whitespace runs collapsed, and only lines of three or more trimmed characters whose hash
 * occurs once in the file serve as anchors. ResolveCommentPositions records, for each span, up to
 * two anchors above its start and up to two around its end with line offsets, plus hashes of the
 * start and end lines and columns measured from indentation. SetCommentPositions hands these to
 * the storage's position synchronizer. GetCommentsWithPositions and GetLineNumber later look the
 * anchors up in new text, shift by the saved offsets and score candidates to pick a span or line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Devart.Common;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// A single shared instance behind a private constructor; its only fields are static, so every
    /// call works from its arguments and the shared storage.
    /// </summary>
    public class PositionResolver
    {
        public static readonly PositionResolver Instance = new PositionResolver();

        /// <summary>
        /// Hash code fed into CalcHash for any whitespace run, so a tab, a space or several spaces
        /// all hash alike.
        /// </summary>
        static readonly int spaceHash = ' '.GetHashCode();

        /// <summary>
        /// Read from Storage.Instance on every access, so it follows whatever positions store the
        /// storage currently holds.
        /// </summary>
        static PositionsSynchronizer PositionsSynchronizer
        {
            get
            {
                return Storage.Instance.Positions;
            }
        }

        /// <summary>
        /// Counts leading whitespace: 0 for an empty string, the full length for an all-whitespace
        /// line. Columns are stored relative to this count, so a re-indented line keeps its column
        /// offset.
        /// </summary>
        public static int GetNumberWhiteSpace(string line)
        {
            int indent = 0;
            foreach (char c in line)
            {
                if (!Char.IsWhiteSpace(c))
                {
                    break;
                }

                indent++;
            }

            return indent;
        }

        private PositionResolver()
        {
        }

        /// <summary>
        /// Returns -1 when the comment has no stored positions; otherwise the first position always
        /// beats -1, so the result is at least a stored start line. Each position scores 1 for a
        /// revision match (null counts as empty) and 2 if one of its start anchors is still unique
        /// in the file, so 3 means both and ends the search.
        /// </summary>
        public int GetLineNumber(string filePath, string revisionId, Guid commentId)
        {
            int matchLength;
            int topMatchLength = -1;
            int lineNumber = -1;
            List<CommentPosition> lastPositions = PositionsSynchronizer.GetCommentPositions(commentId);
            int lastLineNumber;

            revisionId = revisionId ?? String.Empty;

            if (lastPositions.Count > 0)
            {
                string[] fileContent = EncodingHelper.GetText(filePath);

                Dictionary<int, int> commentHashLinesInFile;
                int commentHashLine;
                int?[] currentHashLines;
                // Only the unique hash map is used here; the per-line array is discarded.
                this.PopulateCommentHashLines(fileContent, out currentHashLines, out commentHashLinesInFile);

                foreach (CommentPosition lastDbPosition in lastPositions)
                {
                    // Fallback when none of this position's anchors is found: the absolute line
                    // recorded when it was saved.
                    lastLineNumber = lastDbPosition.CodeSnap.AbsoluteStartLine;
                    matchLength = 0;

                    if ((lastDbPosition.Revision ?? String.Empty) == revisionId)
                    {
                        matchLength++;
                    }
                    else if (topMatchLength > 1)
                    {
                        // Once a score of 2 or more exists, a position from another revision can
                        // reach at most 2 and cannot win, so its anchor lookup is skipped.
                        continue;
                    }

                    KeyValuePair<int, int> pair;
                    for (int i = 0; i < lastDbPosition.CodeSnap.StartHashOffsetPairs.Length; i++)
                    {
                        pair = lastDbPosition.CodeSnap.StartHashOffsetPairs[i];
                        if (commentHashLinesInFile.TryGetValue(pair.Key, out commentHashLine))
                        {
                            lastLineNumber = commentHashLine + pair.Value;
                            matchLength += 2;
                            break;
                        }
                    }
                    // Strict comparison keeps the earliest position on ties.
                    if (matchLength > topMatchLength)
                    {
                        lineNumber = lastLineNumber;
                        topMatchLength = matchLength;

                        if (topMatchLength == 3)
                        {
                            break;
                        }
                    }
                }
            }

            return lineNumber;
        }

        /// <summary>
        /// Builds a span for each comment stored for the file's repository and relative path,
        /// filtering by the item's revision unless ShowAllComments passes an empty revision. Per
        /// comment the fallbacks are: best anchor match over its stored positions, then its
        /// previous span refitted to the current text, then the first stored position's absolute
        /// lines. An empty map comes back when nothing is stored.
        /// </summary>
        public Dictionary<Guid, TextSpan> GetCommentsWithPositions(FileItemPath fileItemPath, string[] text, Dictionary<Guid, TextSpan> prevPositions, bool updateOnlyNewPositions)
        {
            TextSpan textSpan;
            List<CommentPosition> commentPositions;
            Guid commentId;
            Dictionary<Guid, TextSpan> positions = new Dictionary<Guid, TextSpan>();
            CommentPositions commentPositionsByIds = PositionsSynchronizer.GetCommentsWithPositions(fileItemPath.Repository, fileItemPath.RelativePath, fileItemPath.ShowAllComments ? String.Empty : fileItemPath.RevisionId);

            // With no previous map there is nothing to keep, and TryGetValue below would otherwise
            // be called on null.
            if (prevPositions == null)
            {
                updateOnlyNewPositions = false;
            }

            if (commentPositionsByIds.Count > 0)
            {
                Dictionary<int, int> commentHashLinesInFile = this.GetUniqueLines(text);

                foreach (KeyValuePair<Guid, List<CommentPosition>> commentPositionById in commentPositionsByIds)
                {
                    commentId = commentPositionById.Key;
                    commentPositions = commentPositionById.Value;
                    textSpan = null;

                    // Keeps the previous span unchanged; TryGetValue already placed it in
                    // textSpan. On a miss it leaves null and the branches below assign.
                    if (updateOnlyNewPositions && prevPositions.TryGetValue(commentId, out textSpan))
                    {
                    }
                    else if (commentPositions == null || commentPositions.Count == 0)
                    {
                        textSpan = new TextSpan(0);
                    }
                    else
                    {
                        textSpan = this.FindBestMatchComment(commentPositions, commentHashLinesInFile, text);

                        if (textSpan == null)
                        {
                            textSpan = this.FindBestInPrevMatchingComment(text, prevPositions, commentId);
                        }

                        if (textSpan == null)
                        {
                            // Cannot be null: GetTextSpanWithWeight clamps the saved lines into
                            // the text and always builds a span.
                            textSpan = this.FindSameTextInFile(commentPositions[0].CodeSnap, text);
                        }
                    }

                    positions[commentId] = textSpan;
                }
            }

            return positions;
        }

        /// <summary>
        /// Nothing is written when ResolveCommentPositions returns null, i.e. an empty storage or a
        /// missing path or repository.
        /// </summary>
        public void SetCommentPositions(FileItemPath fileItemPath, string[] text, Dictionary<Guid, TextSpan> commentPositions)
        {
            List<CommentPosition> resolveCommentPositions = this.ResolveCommentPositions(fileItemPath, text, commentPositions);

            if (resolveCommentPositions != null)
            {
                PositionsSynchronizer.SetCommentPositions(resolveCommentPositions);
            }
        }

        /// <summary>
        /// Turns each span into a CommentPosition for the item's revision without storing it: one
        /// entry per input span, all sharing one Created and Modified time.
        /// </summary>
        public List<CommentPosition> ResolveCommentPositions(FileItemPath fileItemPath, string[] text, Dictionary<Guid, TextSpan> commentPositions)
        {
            if (Storage.Instance.IsEmpty || (fileItemPath == null) || (fileItemPath.Repository == null))
            {
                return null;
            }
            
            DateTime currentTime = DateTimeHelper.Now;
            int startLineHash;
            int endLineHash;
            Guid commentId;
            TextSpan textSpan;
            int lineIndex;
            int i;
            CommentPosition commentPosition;
            int nearbyWeight;
            int? currentHash;
            List<CommentPosition> committedCommentPositions = new List<CommentPosition>();
            List<KeyValuePair<int, int>> startHashLinePairs;
            List<KeyValuePair<int, int>> endHashLinePairs;
            CodeSnap codeSnap;
            int commentEndLine;

            // Per-line anchor hashes, null for short or repeated lines, so the scans below skip
            // those lines.
            int?[] currentHashLines = this.GetCurrentHashLines(text);

            foreach (KeyValuePair<Guid, TextSpan> commentPositionPair in commentPositions)
            {
                commentId = commentPositionPair.Key;
                textSpan = commentPositionPair.Value;
                TextPosition startPosition = textSpan.StartPosition;
                lineIndex = startPosition.LineIndex;
                commentEndLine = commentEndLine = textSpan.EndPosition.LineIndex;
                startHashLinePairs = new List<KeyValuePair<int, int>>();
                endHashLinePairs = new List<KeyValuePair<int, int>>();
                if (text.Length > 0)
                {
                    i = commentEndLine;
                    nearbyWeight = 0;
                    if (commentEndLine > lineIndex + 1)
                    {
                        i--;
                        nearbyWeight++;
                    }

                    // Stops after two anchors or at the last line.
                    for (; (i < currentHashLines.Length) && (endHashLinePairs.Count <= 1); i++, nearbyWeight--)
                    {
                        currentHash = currentHashLines[i];
                        if (currentHash != null)
                        {
                            endHashLinePairs.Add(new KeyValuePair<int, int>(currentHash.Value, nearbyWeight));
                        }
                    }
                    for (i = lineIndex, nearbyWeight = 0; (i >= 0) && (startHashLinePairs.Count <= 1); i--, nearbyWeight++)
                    {
                        currentHash = currentHashLines[i];
                        if (currentHash != null)
                        {
                            startHashLinePairs.Add(new KeyValuePair<int, int>(currentHash.Value, nearbyWeight));
                        }
                    }
                }

                // An empty text stores zero line hashes and zero columns.
                startLineHash = endLineHash = 0;

                if (text.Length > 0)
                {
                    // Uses CalcHash directly, so short lines that never act as anchors still get a
                    // line hash.
                    startLineHash = this.GetLineHashFromText(text, lineIndex);
                    TextPosition cp = textSpan.StartPosition;
                    // Column relative to the line's indent; negative when the span starts inside
                    // the indentation.
                    int startLinePosition = cp.ColumnIndex - GetNumberWhiteSpace(text[lineIndex]);
                    endLineHash = this.GetLineHashFromText(text, commentEndLine);
                    int endLinePosition = textSpan.EndPosition.ColumnIndex - GetNumberWhiteSpace(text[commentEndLine]);
                    codeSnap = new CodeSnap(lineIndex, startLineHash, startLinePosition, startHashLinePairs.ToArray(), commentEndLine, endLineHash, endLinePosition, endHashLinePairs.ToArray());
                }
                else
                {
                    codeSnap = new CodeSnap(lineIndex, startLineHash, 0, startHashLinePairs.ToArray(), commentEndLine, endLineHash, 0, endHashLinePairs.ToArray());
                }

                // Revision is stored as given, possibly null, which GetLineNumber treats as empty.
                commentPosition = new CommentPosition
                    {
                        Context = Storage.Instance,
                        RelativePath = fileItemPath.RelativePath,
                        Revision = fileItemPath.RevisionId,
                        CodeSnap = codeSnap,
                        CommentId = commentId
                    };
                // currentTime was read once before the loop, so the whole batch shares one
                // timestamp.
                commentPosition.RowInfo.Created = currentTime;
                commentPosition.RowInfo.Modified = currentTime;
                committedCommentPositions.Add(commentPosition);
            }

            return committedCommentPositions;
        }

        /// <summary>
        /// Refits the last shown span to the current text; null when there is no previous map or no
        /// entry for the comment. The snap is built from the current lines at the same indexes with
        /// no anchors, so for lines in range both hashes match and columns survive; out-of-range
        /// lines get hash 0 and indent 0, and the fit clamps them into the text.
        /// </summary>
        private TextSpan FindBestInPrevMatchingComment(string[] text, Dictionary<Guid, TextSpan> prevPositions, Guid commentId)
        {
            if (prevPositions == null)
            {
                return null;
            }

            TextSpan prevPosition;
            prevPositions.TryGetValue(commentId, out prevPosition);
            if (prevPosition == null)
            {
                return null;
            }

            TextPosition startPosition = prevPosition.StartPosition;
            int lineIndex = startPosition.LineIndex;
            TextPosition endPosition = prevPosition.EndPosition;
            int endLineIndex = endPosition.LineIndex;
            CodeSnap codeSnap = new CodeSnap(lineIndex, this.GetLineHashFromText(text, lineIndex), prevPosition.StartPosition.ColumnIndex - this.GetIndentFromText(text, lineIndex), new KeyValuePair<int, int>[0], endLineIndex, this.GetLineHashFromText(text, endLineIndex), prevPosition.EndPosition.ColumnIndex - this.GetIndentFromText(text, endLineIndex), new KeyValuePair<int, int>[0]);
            prevPosition = this.GetTextSpanWithWeight(codeSnap, text, lineIndex, endLineIndex).Item1;

            return prevPosition;
        }

        /// <summary>
        /// Null text or an out-of-range index yields 0 instead of throwing.
        /// </summary>
        private int GetIndentFromText(string[] text, int i)
        {
            if ((text == null) || (i >= text.Length) || (i < 0))
            {
                return 0;
            }

            return GetNumberWhiteSpace(text[i]);
        }

        /// <summary>
        /// Null text or an out-of-range index yields hash 0.
        /// </summary>
        private int GetLineHashFromText(string[] text, int i)
        {
            if ((text == null) || (i >= text.Length) || (i < 0))
            {
                return 0;
            }

            return this.CalcHash(text[i].Trim());
        }

        /// <summary>
        /// Picks the stored position whose anchor match scores highest, first wins on ties. Null
        /// only when no position has any anchor in the text, since finding one anchor always yields
        /// a span.
        /// </summary>
        private TextSpan FindBestMatchComment(List<CommentPosition> commentPositions, Dictionary<int, int> commentHashLinesInFile, string[] text)
        {
            int maxWeight = int.MinValue;
            Tuple<TextSpan, int> tuple;
            TextSpan textSpan, bestTextSpan = null;
            int weight;

            foreach (CommentPosition commentPosition in commentPositions)
            {
                tuple = this.FindSameTextInFile(commentPosition.CodeSnap, commentHashLinesInFile, text);
                textSpan = tuple.Item1;
                weight = tuple.Item2;

                if ((textSpan != null) && (weight > maxWeight))
                {
                    bestTextSpan = textSpan;
                    maxWeight = weight;
                }
            }

            return bestTextSpan;                    
        }

        /// <summary>
        /// Scores 10 for a start anchor and 10 for an end anchor, plus the fit score of up to 17,
        /// so 37 is the best possible.
        /// </summary>
        private Tuple<TextSpan, int> FindSameTextInFile(CodeSnap codeSnap, Dictionary<int, int> commentHashLinesInFile, string[] text)
        {
            int weight = 0;
            int commentStartLineInFile = -1;
            int commentEndLineInFile = -1;

            commentStartLineInFile = this.FindCommentHashLinePair(codeSnap.StartHashOffsetPairs, -1, commentHashLinesInFile);
            if (commentStartLineInFile >= 0)
            {
                // The end anchor must resolve at or after the found start, so a later pair is
                // tried when the nearest lands above it.
                commentEndLineInFile = this.FindCommentHashLinePair(codeSnap.EndHashOffsetPairs, commentStartLineInFile, commentHashLinesInFile);
                weight += 10;
            }
            else
            {
                commentEndLineInFile = this.FindCommentHashLinePair(codeSnap.EndHashOffsetPairs, -1, commentHashLinesInFile);
            }

            // With only a start anchor the end keeps the stored height: snap 10..14 with start
            // found at 30 gives end 34.
            if (commentEndLineInFile >= 0)
            {
                weight += 10;
            }
            else
            {
                if (commentStartLineInFile < 0)
                {
                    return Tuple.Create<TextSpan, int>(null, 0);
                }
                else
                {
                    // Using offsets stored in DB.
                    commentEndLineInFile = commentStartLineInFile - codeSnap.AbsoluteStartLine + codeSnap.AbsoluteEndLine;
                }
            }

            // With only an end anchor, the start is placed the same stored height above it.
            if (commentStartLineInFile < 0)
            {
                commentStartLineInFile = commentEndLineInFile - codeSnap.AbsoluteEndLine + codeSnap.AbsoluteStartLine;
            }

            Tuple<TextSpan, int> result = this.GetTextSpanWithWeight(codeSnap, text, commentStartLineInFile, commentEndLineInFile);

            return Tuple.Create<TextSpan, int>(result.Item1, result.Item2 + weight);
        }

        private TextSpan FindSameTextInFile(CodeSnap codeSnap, string[] text)
        {
            return this.GetTextSpanWithWeight(codeSnap, text, codeSnap.AbsoluteStartLine, codeSnap.AbsoluteEndLine).Item1;
        }

        /// <summary>
        /// Clamps candidate lines into the text and places columns; never returns null. Weights:
        /// start in range 2; end in range 5, or 2 when past the last line; plus 5 each when the
        /// start and end line hashes still match.
        /// </summary>
        private Tuple<TextSpan, int> GetTextSpanWithWeight(CodeSnap codeSnap, string[] text, int commentStartLineInFile, int commentEndLineInFile)
        {
            int weight = 0;
            int textLength;
            int commentStartChar, commentEndChar;
            TextPosition commentStartPos, commentEndPos;

            if ((text == null) || (text.Length == 0))
            {
                // A null or empty text is treated as one empty line so the indexing below cannot
                // fail.
                text = new[] { string.Empty };
            }

            textLength = text.Length;
            if (commentStartLineInFile < 0)
            {
                commentStartLineInFile = 0;
            }
            else if (commentStartLineInFile < textLength)
            {
                weight += 2;
            }
            else
            {
                commentStartLineInFile = textLength - 1;
            }

            // An end above the start collapses to a one-line span.
            if (commentEndLineInFile < commentStartLineInFile)
            {
                commentEndLineInFile = commentStartLineInFile;
            }
            else if (commentEndLineInFile >= textLength)
            {
                commentEndLineInFile = textLength - 1;
                weight += 2;
            }
            else
            {
                weight += 5;
            }

            commentStartChar = codeSnap.HorizontalStartPosition;

            // If the start line still matches, the saved column relative to indent is used;
            // otherwise the span starts at the line's indent.
            if (codeSnap.StartLineHash == this.GetLineHashFromText(text, commentStartLineInFile))
            {
                weight += 5;
            }
            else
            {
                commentStartChar = 0;
            }

            // E.g. saved column 4 on a line indented by 8 gives column 12.
            commentStartChar += GetNumberWhiteSpace(text[commentStartLineInFile]);
            commentStartChar = Math.Max(commentStartChar, 0);

            commentEndChar = codeSnap.HorizontalEndPosition;

            if (codeSnap.EndLineHash == this.GetLineHashFromText(text, commentEndLineInFile))
            {
                weight += 5;
            }
            else
            {
                // On a mismatch the end is the line length; the indent added next overshoots and
                // the Min below pulls it back to the line end.
                commentEndChar = text[commentEndLineInFile].Length;
            }

            commentEndChar += GetNumberWhiteSpace(text[commentEndLineInFile]);

            if (commentEndChar < 0)
            {
                commentEndChar = 0;
            }

            commentEndChar = Math.Min(commentEndChar, text[commentEndLineInFile].Length);

            commentStartPos = new TextPosition(commentStartLineInFile, commentStartChar);
            commentEndPos = new TextPosition(commentEndLineInFile, commentEndChar);

            return Tuple.Create<TextSpan, int>(new TextSpan(commentStartPos, commentEndPos), weight);
        }

        /// <summary>
        /// Tries pairs in stored order, skipping hashes no longer unique in the file, and returns
        /// anchor line plus offset for the first result at or after lineInFile (any line when
        /// negative), else -1.
        /// </summary>
        private int FindCommentHashLinePair(KeyValuePair<int, int>[] commentHashLinePair, int lineInFile, Dictionary<int, int> commentHashLinesInFile)
        {
            int numberLine;
            int hashLine;

            for (int i = 0; i < commentHashLinePair.Length; i++)
            {
                if (!commentHashLinesInFile.TryGetValue(commentHashLinePair[i].Key, out hashLine))
                {
                    continue;
                }

                numberLine = hashLine + commentHashLinePair[i].Value;
                if ((lineInFile < 0) || (numberLine >= lineInFile))
                {
                    return numberLine;
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns only the per-line hashes; the unique map is discarded.
        /// </summary>
        private int?[] GetCurrentHashLines(string[] lines)
        {
            int?[] hashLines;
            Dictionary<int, int> uniqueHashLines;
            this.PopulateCommentHashLines(lines, out hashLines, out uniqueHashLines);
            return hashLines;
        }

        /// <summary>
        /// Map from hash to line for lines whose hash occurs once.
        /// </summary>
        private Dictionary<int, int> GetUniqueLines(string[] lines)
        {
            Dictionary<int, int> uniqueHashLines;
            int?[] hashLines;
            this.PopulateCommentHashLines(lines, out hashLines, out uniqueHashLines);

            int[] hashes = new int[uniqueHashLines.Count];
            uniqueHashLines.Keys.CopyTo(hashes, 0);

            foreach (int hash in hashes)
            {
                if (uniqueHashLines[hash] < 0)
                {
                    uniqueHashLines.Remove(hash);
                }
            }

            return uniqueHashLines;
        }

        /// <summary>
        /// One pass fills both outputs: hashLines[i] is null for short lines and for every copy of
        /// a repeated hash, and uniqueHashLines maps each hash seen once to its line. The first
        /// duplicate nulls the earlier occurrence and marks the map entry -1, so a third copy only
        /// nulls itself; marked entries are removed at the end. E.g. hashes A, B, A give [null, B,
        /// null] and {B: 1}.
        /// </summary>
        private void PopulateCommentHashLines(string[] lines, out int?[] hashLines, out Dictionary<int, int> uniqueHashLines)
        {
            // Calculate hash for each line
            hashLines = Array.ConvertAll<string, int?>(lines, this.GetLineHash);

            uniqueHashLines = new Dictionary<int, int>();
            HashSet<int> nonuniqueHashLines = new HashSet<int>();
            for (int i = 0; i < hashLines.Length; i++)
            {
                int previousLine;
                int? currentHash = hashLines[i];
                if (currentHash == null)
                {
                    continue;
                }

                if (uniqueHashLines.TryGetValue(currentHash.Value, out previousLine))
                {
                    nonuniqueHashLines.Add(currentHash.Value);
                    if (previousLine >= 0)
                    {
                        hashLines[previousLine] = null;
                        uniqueHashLines[currentHash.Value] = -1;
                    }

                    hashLines[i] = null;
                }
                else
                {
                    uniqueHashLines.Add(currentHash.Value, i);
                }
            }

            foreach (int nonuniqueHashLine in nonuniqueHashLines)
            {
                uniqueHashLines.Remove(nonuniqueHashLine);
            }
        }

        /// <summary>
        /// Hashes a string ignoring leading and trailing whitespace and treating each inner
        /// whitespace run as one space. Characters alternate between two running hashes that are
        /// combined at the end; an empty or all-whitespace string returns the combined seed.
        /// </summary>
        private int CalcHash(string s)
        {
            int hash1;
            int hash2;
            int start;
            int end;
            bool lastIsWhiteSpace;
            bool isHash2 = false;
            bool isWhiteSpace;
            int hash = (5381 << 16) + 5381;
            hash2 = hash1 = hash;
            for (start = 0; (start < s.Length) && Char.IsWhiteSpace(s[start]); start++)
            {
            }

            if (start < s.Length)
            {
                // Stops at the last non-whitespace character, which exists because the scan above
                // found one at start.
                for (end = s.Length - 1; (end > 0) && Char.IsWhiteSpace(s[end]); end--)
                {
                }

                lastIsWhiteSpace = false;
                for (int i = start; i <= end; i++)
                {
                    char currentChar = s[i];
                    isWhiteSpace = Char.IsWhiteSpace(currentChar);
                    // Only the first whitespace character of a run is hashed.
                    if (!isWhiteSpace || !lastIsWhiteSpace)
                    {
                        int charHashCode = isWhiteSpace ? spaceHash : currentChar.GetHashCode();
                        lastIsWhiteSpace = isWhiteSpace;
                        if (isHash2)
                        {
                            hash2 = this.IntRotl(hash2, charHashCode);
                        }
                        else
                        {
                            hash1 = this.IntRotl(hash1, charHashCode);
                        }

                        isHash2 = !isHash2;
                    }
                }
            }

            // unchecked so the multiply wraps on overflow even in a checked build.
            return unchecked(hash2 + hash1 * 1566083941);
        }

        /// <summary>
        /// Computes l times 33 by shift and add, adds l shifted right by 27, then XORs in t; +
        /// binds tighter than ^, so t is applied last.
        /// </summary>
        private int IntRotl(int l, int t)
        {
            unchecked
            {
                return (l << 5) + l + (l >> 27) ^ t;
            }
        }

        /// <summary>
        /// Lines under three characters after trimming, such as a lone brace, get null and never
        /// act as anchors.
        /// </summary>
        private int? GetLineHash(string line)
        {
            line = line.Trim();
            if (line.Length < 3)
            {
                return null;
            }

            return this.CalcHash(line);
        }
    }
}
