/// <summary>
/// One placeholder of a localised text and the value that replaces it, e.g. ("###", "12").
/// </summary>
public class TextFormation
{
    public string token;
    public string value;

    public TextFormation(string token, string value)
    {
        this.token = token;
        this.value = value;
    }

    public string Apply(string text)
    {
        if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(token))
            return text;
        return text.Replace(token, value ?? string.Empty);
    }
}
