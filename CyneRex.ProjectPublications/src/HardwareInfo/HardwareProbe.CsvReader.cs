/*
 * Parses INI-style text one item at a time: lines starting with a comment character, items
 * starting with '[', and key/separator/value lines. ReadCell parses one item, and ReadRecord and
 * ReadLine repeat it until the parse state shows a section or a key-value item. ParseField peeks
 * the next character and dispatches. The key goes into fieldBuffer, the value into rawBuffer and
 * comment text into lineBuffer. Every ParseField call first clears these buffers and the state
 * through FlushField, so a caller must read an item's results before parsing the next one.
 */
using System;
using System.Management;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;

namespace HardwareInfo
{
  internal sealed partial class HardwareProbe
  {
    internal partial class CsvReader : IDisposable
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      [SpecialName]
      public int FieldIndex()
      {
        return fieldIndex;
      }

      [SpecialName]
      [MethodImpl(MethodImplOptions.NoInlining)]
      public bool IgnoreBlankLines()
      {
        return ignoreBlankLines;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      [SpecialName]
      public void SetIgnoreBlankLines(bool e)
      {
        ignoreBlankLines = e;
      }

      [SpecialName]
      [MethodImpl(MethodImplOptions.NoInlining)]
      public TokenKind Token()
      {
        return currentToken;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      [SpecialName]
      public bool TrimValues()
      {
        return trimValues;
      }

      [SpecialName]
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void SetTrimValues(bool e)
      {
        trimValues = e;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      [SpecialName]
      public bool HasHeader()
      {
        return hasHeader;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      [SpecialName]
      public void SetHasHeader(bool e)
      {
        hasHeader = e;
      }

      /// <summary>
      /// Starts counters at 1 and sets the defaults: hasHeader on, ';' as comment character, '=' as
      /// separator; this overload opens the file at the given path.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public CsvReader(string e)
      {
        lineNumber = 1;
        fieldIndex = 1;
        state = ParseState.None;
        fieldBuffer = new StringBuilder();
        rawBuffer = new StringBuilder();
        lineBuffer = new StringBuilder();
        currentToken = TokenKind.Start;
        hasHeader = true;
        commentChars = new char[1]
        {
          ';'
        };
        separatorChars = new char[1]
        {
          '='
        };
        reader = new StreamReader(e);
      }

      /// <summary>
      /// Same defaults as the path overload, but reads from the given TextReader, which Close and
      /// Dispose will close.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public CsvReader(TextReader e)
      {
        lineNumber = 1;
        fieldIndex = 1;
        state = ParseState.None;
        fieldBuffer = new StringBuilder();
        rawBuffer = new StringBuilder();
        lineBuffer = new StringBuilder();
        currentToken = TokenKind.Start;
        hasHeader = true;
        commentChars = new char[1]
        {
          ';'
        };
        separatorChars = new char[1]
        {
          '='
        };
        reader = e;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public bool ReadCell()
      {
        currentToken = TokenKind.Reading;
        return ParseField();
      }

      /// <summary>
      /// Keeps parsing items until one leaves the state at Section or parsing fails, so key-value
      /// and comment items before it are passed over.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public bool ReadRecord()
      {
        bool result;
        do
        {
          result = ReadCell();
        }
        while (state != ParseState.Section && result);
        return result;
      }

      /// <summary>
      /// Stops after the first key-value item, but returns false as soon as a section item is
      /// parsed, so a caller looping on it stops at section boundaries.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public bool ReadLine()
      {
        bool result;
        do
        {
          result = ReadCell();
          if (state == ParseState.Section)
          {
            return false;
          }
        }
        while (state != ParseState.KeyValue && result);
        return result;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void Close()
      {
        FlushField();
        currentToken = TokenKind.None;
        if (reader != null)
        {
          reader.Close();
        }
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void Dispose()
      {
        Dispose(true);
      }

      //Getter для characters
      [MethodImpl(MethodImplOptions.NoInlining)]
      public char[] GetCommentChars()
      {
        return new char[0];
      }

      //Setter для characters
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void SetCommentChars(char[] e)
      {
      }

      //Getter для r_separators
      [MethodImpl(MethodImplOptions.NoInlining)]
      public char[] GetSeparatorChars()
      {
        // Returns a copy, so callers cannot change the active separators through the result.
        char[] array = new char[separatorChars.Length];
        Array.Copy(separatorChars, 0, array, 0, separatorChars.Length);
        return array;
      }

      //Setter для r_separators
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void SetSeparatorChars(char[] e)
      {
        if (e.Length < 1)
        {
          throw new ArgumentException(Resources2.StringTable.GetString(2900));
        }
        // Keeps the caller's array itself, so later edits to it change parsing.
        separatorChars = e;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      protected virtual void Dispose(bool e)
      {
        // The flag makes repeated Dispose calls close the reader only once.
        if (disposed)
        {
          return;
        }
        reader.Close();
        disposed = true;
        if (e)
        {
          GC.SuppressFinalize(this);
        }
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      private void FlushField()
      {
        fieldBuffer.Remove(0, fieldBuffer.Length);
        rawBuffer.Remove(0, rawBuffer.Length);
        lineBuffer.Remove(0, lineBuffer.Length);
        state = ParseState.None;
        recordComplete = false;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      private bool ParseField()
      {
        bool result = true;
        // The character is only peeked before FlushField resets the state, so each branch below
        // still sees it unread.
        int c = Peek();
        FlushField();
        if (IsCommentChar(c))
        {
          state = ParseState.None;
          Read();
          ParseEscapedChar();
          return result;
        }
        switch (c)
        {
          case -1:
            currentToken = TokenKind.EndOfFile;
            result = false;
            break;
          case '\n':
            Read();
            break;
          case '\t':
          case '\r':
          case ' ':
            SkipWhitespace();
            // Leading whitespace is skipped and parsing restarts, and the recursive result becomes
            // this call's result.
            result = ParseField();
            break;
          case '[':
            ParseSection();
            break;
          default:
            ParseQuotedValue();
            break;
        }
        return result;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      private void ParseEscapedChar()
      {
        int c = -1;
        SkipWhitespace();
        // Comment text is read up to and including the line-end character. The trim in
        // AppendToValue drops that character when it is whitespace.
        recordComplete = true;
        do
        {
          c = Read();
          lineBuffer.Append((char)c);
        }
        while (!IsLineEnd(c));
        AppendToValue(lineBuffer);
      }

      /// <summary>
      /// Despite its name, replaces the builder's content with its own trimmed text.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      private void AppendToValue(StringBuilder e)
      {
        string text = e.ToString();
        e.Remove(0, e.Length);
        e.Append(text.Trim());
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      private void ParseQuotedValue()
      {
        int c = -1;
        // The state is set before reading, so ReadLine's check sees KeyValue for every item parsed
        // here.
        state = ParseState.KeyValue;
        while (true)
        {
          c = Peek();
          if (IsSeparator(c))
          {
            Read();
            break;
          }
          if (IsLineEnd(c))
          {
            // Reaching the line end before any separator is a parse error; the message shows the
            // first separator character.
            throw new ParseException(this, string.Format(Resources2.StringTable.GetString(2972), separatorChars[0]));
          }
          fieldBuffer.Append((char)Read());
        }
        ReadQuotedString();
        FinishLine();
        // Only the key is trimmed here; the value is trimmed in ReadQuotedString when it is not
        // quoted.
        AppendToValue(fieldBuffer);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      private void ReadQuotedString()
      {
        int c = -1;
        // A value is quoted only if '"' is its first non-whitespace character. Trace: `  "a b" `
        // skips to '"' with count 1, sets quoted, appends "a b", and the next '"' ends it
        // untrimmed.
        bool quoted = false;
        int count = 0;
        StringBuilder escape;
        SkipWhitespace();
        while (true)
        {
          c = Peek();
          if (!IsWhitespace(c))
          {
            count++;
          }
          if (c == '"')
          {
            Read();
            // A quote after other text ends the value. Trace: `x"y` gives count 2 at the quote, so
            // the value is "x" and the rest of the line is left unread here.
            if (quoted || count != 1)
            {
              break;
            }
            quoted = true;
            continue;
          }
          if (quoted && IsLineEnd(c))
          {
            throw new ParseException(this, Resources2.StringTable.GetString(3044));
          }
          // With trimValues set, a backslash followed only by whitespace and a newline joins the
          // next line. Backslash, whitespace and newline are all dropped; '\r' is dropped as well.
          if (trimValues && c == '\\')
          {
            escape = new StringBuilder();
            escape.Append((char)Read());
            while (Peek() != '\n' && IsWhitespace(Peek()))
            {
              if (Peek() == '\r')
              {
                Read();
              }
              else
              {
                escape.Append((char)Read());
              }
            }
            if (Peek() == '\n')
            {
              Read();
              continue;
            }
            // When no newline follows, the backslash and the whitespace after it are kept
            // literally, and parsing goes on with the next character.
            rawBuffer.Append(escape.ToString());
            c = Peek();
          }
          // An unquoted value ends at a comment character only while hasHeader is set; a quoted
          // one ends only at its closing quote.
          if ((hasHeader && !quoted && IsCommentChar(c)) || IsLineEnd(c))
          {
            break;
          }
          rawBuffer.Append((char)Read());
        }
        // Surrounding whitespace is trimmed only from unquoted values, so quoted values keep their
        // inner spaces.
        if (!quoted)
        {
          AppendToValue(rawBuffer);
        }
      }
    }
  }
}
