namespace HardwareInfo
{
  using System;
  using System.Collections;
  using System.IO;
  using System.Runtime.CompilerServices;
  using System.Text;

  internal sealed partial class HardwareProbe
  {
    internal enum TokenKind
    {
      None,
      Start,
      Reading,
      EndOfFile
    }

    /// <summary>
    /// Что прочитал последний ReadCell: пустую строку или комментарий, [секцию] или ключ = значение.
    /// </summary>
    internal enum ParseState
    {
      None,
      Section,
      KeyValue
    }

    internal sealed class ParseException : Exception
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      public ParseException(CsvReader e, string o) : base(string.Format(Resources2.StringTable.GetString(14558), o, e.LineNumber()))
      {
      }
    }

    /// <summary>
    /// Разбор INI: [секции], ключ = значение, значения в кавычках, ; комментарии.
    /// </summary>
    internal partial class CsvReader
    {
      private int lineNumber;
      private int fieldIndex;
      private ParseState state;
      private StringBuilder fieldBuffer;
      private StringBuilder rawBuffer;
      private StringBuilder lineBuffer;
      private TokenKind currentToken;
      private bool hasHeader;
      private bool ignoreBlankLines;
      private bool trimValues;
      private bool disposed;
      private bool recordComplete;
      private char[] commentChars;
      private char[] separatorChars;
      private TextReader reader;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public int LineNumber() => lineNumber;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public ParseState State() => state;

      /// <summary>Имя секции или ключ.</summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public string Key() => fieldBuffer.ToString();

      [MethodImpl(MethodImplOptions.NoInlining)]
      public string Value() => rawBuffer.ToString();

      [MethodImpl(MethodImplOptions.NoInlining)]
      public string Comment() => lineBuffer.ToString();

      [MethodImpl(MethodImplOptions.NoInlining)]
      private int Peek() => reader.Peek();

      [MethodImpl(MethodImplOptions.NoInlining)]
      private int Read()
      {
        int c = reader.Read();
        if (c == '\n')
        {
          lineNumber++;
          fieldIndex = 1;
        }
        else
        {
          fieldIndex++;
        }
        return c;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      private bool IsCommentChar(int c) => c >= 0 && Array.IndexOf(commentChars, (char)c) >= 0;

      [MethodImpl(MethodImplOptions.NoInlining)]
      private bool IsSeparator(int c) => c >= 0 && Array.IndexOf(separatorChars, (char)c) >= 0;

      [MethodImpl(MethodImplOptions.NoInlining)]
      private bool IsLineEnd(int c) => c == -1 || c == '\n' || c == '\r';

      [MethodImpl(MethodImplOptions.NoInlining)]
      private bool IsWhitespace(int c) => c == ' ' || c == '\t' || c == '\r';

      [MethodImpl(MethodImplOptions.NoInlining)]
      private void SkipWhitespace()
      {
        while (IsWhitespace(Peek()))
        {
          Read();
        }
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      private void ParseSection()
      {
        state = ParseState.Section;
        Read();
        while (Peek() != ']')
        {
          if (IsLineEnd(Peek()))
          {
            throw new ParseException(this, Resources2.StringTable.GetString(14590));
          }
          fieldBuffer.Append((char)Read());
        }
        Read();
        AppendToValue(fieldBuffer);
        FinishLine();
      }

      /// <summary>
      /// Дочитывает строку: комментарий после значения - в lineBuffer, остальное пропускается.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      private void FinishLine()
      {
        SkipWhitespace();
        if (IsCommentChar(Peek()))
        {
          Read();
          while (!IsLineEnd(Peek()))
          {
            lineBuffer.Append((char)Read());
          }
          AppendToValue(lineBuffer);
        }
        while (!IsLineEnd(Peek()))
        {
          Read();
        }
        if (Peek() == '\r')
        {
          Read();
        }
        if (Peek() == '\n')
        {
          Read();
        }
        recordComplete = true;
      }
    }

    /// <summary>
    /// Запись INI: строки "ключ = значение ; комментарий", [секции].
    /// </summary>
    internal partial class BufferedLineWriter
    {
      private TextWriter writer;
      private StringBuilder buffer;
      private string lineSeparator;
      private string suffix;
      private bool disposed;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public BufferedLineWriter(TextWriter e)
      {
        writer = e;
        buffer = new StringBuilder();
        lineSeparator = (string)LookupString(14632);
        suffix = Environment.NewLine;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void WriteSection(string e) => WriteWithSuffix((string)ConcatThree('[', e, ']'));

      /// <summary>Значение с пробелами по краям пишется в кавычках.</summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void WriteKey(string e, string o, string comment)
      {
        string value = RemoveMarkers(o ?? "");
        if (value.Trim() != value)
          value = (string)ConcatThree('"', value, '"');
        string line = e + FormatEntry(value);
        if (!string.IsNullOrEmpty(comment))
          line = (string)ConcatFour(line, LookupString(320), LookupString(14638), ConcatTwo(LookupString(320), comment));
        WriteWithSuffix(line);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void WriteEmptyLine() => WriteWithSuffix(string.Empty);

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void Flush() => FlushWriter(writer);

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void Dispose() => DisposeWriter(this, true);

      [MethodImpl(MethodImplOptions.NoInlining)]
      protected virtual void Dispose(bool e)
      {
        if (disposed)
          return;
        FlushWriter(writer);
        disposed = true;
      }
    }

    internal sealed partial class ArrayListEntryEnumerator
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      public ArrayListEntryEnumerator(ArrayList e)
      {
        entries = e;
        currentIndex = -1;
      }

      public object Value
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get => Entry.Value;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public bool MoveNext() => ++currentIndex < GSPHLSAfubm29wuwHEv(entries);

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void Reset() => currentIndex = -1;

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static int GSPHLSAfubm29wuwHEv(object e) => ((ArrayList)e).Count;

      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static object GetEntryAt(object e, int o) => ((ArrayList)e)[o];
    }

    /// <summary>
    /// Секции документа.
    /// </summary>
    internal interface IReportSink
    {
      void Add(ReportSection section);

      void AddSection(ReportSection section);

      ReportSection GetSection(string name);
    }

    /// <summary>
    /// [Секция] с ключами, значениями и комментариями к ним, в порядке добавления.
    /// </summary>
    internal sealed class ReportSection
    {
      private readonly OrderedDictionary values = new OrderedDictionary();
      private readonly OrderedDictionary comments = new OrderedDictionary();

      [MethodImpl(MethodImplOptions.NoInlining)]
      public ReportSection(string name) => Name = name;

      public string Name { get; }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void SetValue(string key, string value, string comment)
      {
        values[key] = value;
        comments[key] = comment;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void SetAttribute(string key, string value, string comment) => SetValue(key, value, comment);

      /// <summary>Значение ключа; null, если ключа нет.</summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public string GetValue(string key) => (string)values[key];

      [MethodImpl(MethodImplOptions.NoInlining)]
      public string GetComment(string key) => (string)comments[key];

      [MethodImpl(MethodImplOptions.NoInlining)]
      public ICollection Keys() => values.Keys;
    }

    /// <summary>
    /// INI-документ: читается из файла, потока или TextReader, сохраняется в TextWriter или файл.
    /// </summary>
    internal sealed partial class ConfigSource : IReportSink
    {
      private readonly OrderedDictionary sections = new OrderedDictionary();

      [MethodImpl(MethodImplOptions.NoInlining)]
      public ConfigSource()
      {
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public ConfigSource(string path)
      {
        using (CsvReader reader = new CsvReader(path))
          Load(reader);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public ConfigSource(Stream stream) : this(new StreamReader(stream))
      {
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public ConfigSource(TextReader textReader) => Load(new CsvReader(textReader));

      [MethodImpl(MethodImplOptions.NoInlining)]
      private void Load(CsvReader reader)
      {
        ReportSection section = null;
        while (reader.ReadCell())
        {
          if (reader.State() == ParseState.Section)
          {
            section = GetSection(reader.Key()) ?? new ReportSection(reader.Key());
            Add(section);
          }
          else if (reader.State() == ParseState.KeyValue)
          {
            if (section == null)
            {
              section = new ReportSection("");
              Add(section);
            }
            section.SetValue(reader.Key(), reader.Value(), reader.Comment());
          }
        }
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public IReportSink GetSink() => this;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public IReportSink ReadData() => this;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void Add(ReportSection section) => sections[section.Name] = section;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void AddSection(ReportSection section) => Add(section);

      /// <summary>Секция; null, если её нет.</summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public ReportSection GetSection(string name) => (ReportSection)sections[name];

      [MethodImpl(MethodImplOptions.NoInlining)]
      public ICollection Sections() => sections.Values;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void Save(TextWriter textWriter)
      {
        BufferedLineWriter writer = new BufferedLineWriter(textWriter);
        foreach (ReportSection section in Sections())
        {
          writer.WriteSection(section.Name);
          foreach (string key in section.Keys())
            writer.WriteKey(key, section.GetValue(key), section.GetComment(key));
          writer.WriteEmptyLine();
        }
        writer.Dispose();
      }

      /// <summary>Сохраняет документ в файл path.</summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void SetPath(string path)
      {
        using (StreamWriter writer = new StreamWriter(path))
          Save(writer);
      }
    }
  }
}
