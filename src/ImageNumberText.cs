/*
 * Draws an integer as a row of pooled ImageNumber glyphs under one child transform. Init must run
 * first, because it creates the NumbersParent child that SetupNumbers parents every glyph to.
 * SetupNumbers returns the old glyphs to CachedObjectManager and builds the new list from the ones
 * digit up, so index 0 is the rightmost glyph. It can shorten large values to one or two leading
 * digits plus a unit glyph, then centres the row and aligns the period and unit glyphs. Subclasses
 * set colour, alpha and release through the shared numbers list.
 */
using UnityEngine;

public class ImageNumberText : CachedObject
{
    public const float baseScale = 0.75f;

    public Transform numbersParent { get; private set; }

    public Transform cachedTransform { get; private set; }

    [HideInInspector]
    public int value;

    [SerializeField]
    ImageNumber number;

    protected System.Collections.Generic.List<ImageNumber> numbers = new System.Collections.Generic.List<ImageNumber>();

    /// <summary>
    /// Creates NumbersParent only on the first call. Its local position, scale and rotation are
    /// reset on every call so the layout offsets always start from identity.
    /// </summary>
    public override void Init()
    {
        base.Init();
        if (cachedTransform == null)
        {
            cachedTransform = transform;

        }
        if (numbersParent == null)
        {
            GameObject parentObject = new GameObject("NumbersParent");
            numbersParent = parentObject.transform;
            numbersParent.parent = cachedTransform;
        }
        numbersParent.localPosition = Vector3.zero;
        numbersParent.localScale = Vector3.one;
        numbersParent.localRotation = Quaternion.identity;
    }

    protected void SetupNumbers(bool isPlus, int num, bool doAggregateDigit)
    {
        // Returns the glyphs from an earlier call to the pool first, so a reused object never
        // shows stale digits.
        foreach (ImageNumber itNumber in numbers)
        {
            itNumber.Release();
        }
        numbers.Clear();

        value = num;
        int periodIndex = -1;
        bool is8Digit = false;

        // Zero gets an explicit single 0 glyph because the plain loop below adds nothing for 0.
        if (num == 0)
        {
            CachedObject zeroDigit = CachedObjectManager.I.BorrowObject(number.gameObject);
            numbers.Add(zeroDigit.GetComponent<ImageNumber>());
            numbers[numbers.Count - 1].Setup(0);
        }
        else if ( doAggregateDigit == true )
        {
            int upper = 0;
            int lower = num;

            // The unit glyph goes in first so it ends up rightmost. upper counts units and lower
            // is the single next digit. Example: 123456789 gives upper 1 and lower 2, so the list
            // is unit, 2, period, 1, which reads 1.2 followed by the hundred-million glyph.
            if (100000000 <= num)
            {
                upper = num / 100000000;
                lower = num / 10000000 % 10;

                ImageNumber hundredMillion = CachedObjectManager.I.BorrowObject(number.gameObject).GetComponent<ImageNumber>();
                hundredMillion.SetupDigit(ImageNumber.Digit.HUNDRED_MILLION);
                numbers.Add(hundredMillion);
                is8Digit = true;
            }
            else if (10000 <= num)
            {
                upper = num / 10000;
                lower = num / 1000 % 10;

                ImageNumber tenThousand = CachedObjectManager.I.BorrowObject(number.gameObject).GetComponent<ImageNumber>();
                tenThousand.SetupDigit(ImageNumber.Digit.TEN_THOUSAND);
                numbers.Add(tenThousand);
                is8Digit = true;
            }
            
            // Values below 10000 leave upper at 0 and print every digit. A zero lower digit, as in
            // 50000, drops the period and shows only 5 and the unit.
            if ( 0 < upper )
            {
                if ( 0 < lower )
                {
                    AppendNumbersFromLowerDigit(lower);

                    ImageNumber period = CachedObjectManager.I.BorrowObject(number.gameObject).GetComponent<ImageNumber>();
                    period.SetupPeriod();
                    numbers.Add(period);
                    periodIndex = Util.Size(numbers) - 1;
                }

                AppendNumbersFromLowerDigit(upper);
            }
            else
            {
                AppendNumbersFromLowerDigit(lower);
            }
        }
        else
        {
            // Takes digits off with % 10, ones digit first. A negative num adds no digits here.
            while (num > 0)
            {
                CachedObject cachedDigit = CachedObjectManager.I.BorrowObject(number.gameObject);
                ImageNumber itNum = cachedDigit.GetComponent<ImageNumber>();
                itNum.Setup(num % 10);
                numbers.Add(itNum);
                num /= 10;
            }
        }

        // The plus sign is added last so it lands leftmost.
        if (isPlus)
        {
            CachedObject plusSign = CachedObjectManager.I.BorrowObject(number.gameObject);
            numbers.Add(plusSign.GetComponent<ImageNumber>());
            numbers[numbers.Count - 1].Setup(-1);
        }

        // Walks from the last entry (leftmost) down to index 0. Each glyph's centre goes at the
        // running width plus half its own width. Example: widths 10 and 20 give centres 5 and 20
        // and a total of 30.
        float sumWidth = 0;
        for (int i = numbers.Count - 1; i >= 0; --i)
        {
            sumWidth += numbers[i].GetWidth() * 0.5f;
            numbers[i].transform.parent = numbersParent;
            numbers[i].transform.localPosition = Vector3.right * sumWidth;
            numbers[i].transform.localScale = Vector3.one;
            sumWidth += numbers[i].GetWidth() * 0.5f;
        }

        // Halving the total and subtracting it from every glyph centres the row on NumbersParent.
        // With the total of 30 above, the centres move to -10 and 5.
        sumWidth *= 0.5f;
        foreach (ImageNumber itNumber in numbers)
        {
            itNumber.transform.localPosition -= new Vector3(sumWidth, 0, 0);
        }

        // periodIndex stays -1 unless a period was added. The period is aligned against the digit
        // on its left, at periodIndex + 1.
        if ( Util.Within(numbers, periodIndex) == true )
        {
            AlignBottomByBaseNumber(numbers[periodIndex + 1], numbers[periodIndex], 0);
        }

        // is8Digit is set whenever a unit glyph sits at index 0. That glyph is aligned to the
        // digit beside it with a -2 offset.
        if ( is8Digit == true )
        {
            AlignBottomByBaseNumber(numbers[1], numbers[0], -2);
        }
    }

    /// <summary>
    /// Treats positions as glyph centres and puts target's bottom edge level with base's bottom
    /// edge plus offset. Example: base y 0, base height 40, target height 20 and offset 0 give y =
    /// -10.
    /// </summary>
    void AlignBottomByBaseNumber( ImageNumber baseNumber, ImageNumber target, float offset )
    {
        float baseNumberHeight = baseNumber.GetHeight();
        float targetNumberHeight = target.GetHeight();

        float y = baseNumber.transform.localPosition.y + (targetNumberHeight - baseNumberHeight) * 0.5f + offset;
        target.transform.SetLocalPositionY(y);
    }

    /// <summary>
    /// Appends digits ones first. Unlike the plain loop it always adds at least one glyph, so 0
    /// gives a single 0.
    /// </summary>
    void AppendNumbersFromLowerDigit(int num)
    {
        while(true)
        {
            CachedObject cachedDigit = CachedObjectManager.I.BorrowObject(number.gameObject);
            ImageNumber itNum = cachedDigit.GetComponent<ImageNumber>();
            itNum.Setup(num % 10);
            numbers.Add(itNum);

            if (num < 10)
            {
                break;
            }

            num /= 10;
        }
    }

    public void SetColor(Color col)
    {
        foreach (ImageNumber itNumber in numbers)
        {
            itNumber.SetColor(col);
        }
    }

    public void SetAlpha(float alpha)
    {
        foreach (ImageNumber itNumber in numbers)
        {
            itNumber.SetAlpha(alpha);
        }
    }

    /// <summary>
    /// Sums glyph widths scaled by baseScale rather than by the real transform scale, so it matches
    /// the layout only while the object is at baseScale.
    /// </summary>
    public float GetWidth()
    {
        float width = 0;
        foreach (ImageNumber itNumber in numbers)
        {
            width += (itNumber.GetWidth() * baseScale);
        }

        return width;
    }

    /// <summary>
    /// Uses the height of index 0, the rightmost glyph, which is the unit glyph in aggregate mode.
    /// An empty list returns 0.
    /// </summary>
    public float GetHeight()
    {
        if (0 < numbers.Count)
        {
            return numbers[0].GetHeight();
        }

        return 0;
    }

    /// <summary>
    /// Returns every glyph to the pool and empties the list, as the start of SetupNumbers does.
    /// </summary>
    protected void CleanUp()
    {
        for (int i = 0, max = Util.Size(numbers); i < max; ++i)
        {
            numbers[i].Release();
        }
        numbers.Clear();
    }
}
