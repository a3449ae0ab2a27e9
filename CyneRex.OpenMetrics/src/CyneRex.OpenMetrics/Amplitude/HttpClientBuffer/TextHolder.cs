internal sealed class TextHolder
{
    private string _text;

    public string GetText() => this._text;

    public void SetText(string text) => this._text = text;
}
