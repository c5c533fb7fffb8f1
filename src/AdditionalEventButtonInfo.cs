/// <summary>
/// Describes an extra event button read from brace-and-comma text. Parse returns null for null or
/// empty input and otherwise passes the text to the nested Parser. Parser splits on braces, then on
/// commas, then each piece once at its first colon, and stores a value when its key contains a
/// known name, ignoring anything else. eventType comes from the argument rather than the text, and
/// value and webviewUrl are never filled by parsing. Example: "{iconAssetName:'btn',offSetX:1.5}"
/// yields iconAssetName "btn" and offSetX 1.5.
/// </summary>
public class AdditionalEventButtonInfo
{
    public string iconAssetName;
    public float offSetX;
    public float offSetY;
    public int eventType;
    public string value;
    public int firstAppearEffect;
    public string webviewUrl = string.Empty;
    public string helpUrl = string.Empty;

    public AdditionalEventButtonType EventType
    {
        get
        {
            return (AdditionalEventButtonType)eventType;
        }
    }

    public bool IsFirstAppearEffect
    {
        get
        {
            // Any nonzero number enables the effect, not only 1.
            return (firstAppearEffect != 0);
        }
    }

    public static AdditionalEventButtonInfo Parse(string val, int eventType = 0)
    {
        if (string.IsNullOrEmpty(val))
        {
            return null;
        }
        return Parser.Parse(val, eventType);
    }

    static class Parser
    {
        static readonly string ICON_ASSET_NAME = "iconAssetName";
        static readonly string OFFSET_X = "offSetX";
        static readonly string OFFSET_Y = "offSetY";
        static readonly string FIRST_APPEAR_EFFECT = "firstAppearEffect";
        static readonly string HELP_URL = "helpUrl";

        public static AdditionalEventButtonInfo Parse(string data, int eventType = 0)
        {
            AdditionalEventButtonInfo info = new AdditionalEventButtonInfo();
            string[] splitData = data.Split('{', '}');

            for (var i = 0; i < splitData.Length; i++)
            {
                // Skips the empty pieces around and between brace pairs, and any one-character
                // piece.
                if (splitData[i].Length < 2)
                {
                    continue;
                }

                string[] rewardData = splitData[i].Split(',');
                SetDataValue(info, rewardData);
            }
            info.eventType = eventType;

            return info;
        }

        static void SetDataValue(AdditionalEventButtonInfo info, string[] value)
        {
            for (int i = 0; i < value.Length; i++)
            {
                // Splitting at most once keeps later colons in the value, so a URL with a scheme
                // survives, but a comma inside a value still splits it.
                string[] keyValue = value[i].Split(new[] { ':' }, 2);
                if (keyValue.Length < 2)
                {
                    continue;
                }

                // Keys are matched with Contains in this order, so spaces around a key are
                // tolerated; values are not trimmed.
                if (keyValue[0].Contains(ICON_ASSET_NAME))
                {
                    info.iconAssetName = keyValue[1].Replace("'", string.Empty);
                }
                else if (keyValue[0].Contains(OFFSET_X))
                {
                    // float.Parse uses the invariant culture and int.Parse follows the current
                    // culture; both throw on bad text, which ends the whole parse.
                    info.offSetX = float.Parse(keyValue[1], System.Globalization.CultureInfo.InvariantCulture);
                }
                else if (keyValue[0].Contains(OFFSET_Y))
                {
                    info.offSetY = float.Parse(keyValue[1], System.Globalization.CultureInfo.InvariantCulture);
                }
                else if (keyValue[0].Contains(FIRST_APPEAR_EFFECT))
                {
                    info.firstAppearEffect = int.Parse(keyValue[1]);
                }
                else if (keyValue[0].Contains(HELP_URL))
                {
                    info.helpUrl = keyValue[1];
                }
            }
        }
    }
}
