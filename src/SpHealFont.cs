/*
 * Shows a number that rises and fades, but at the end only its digits are returned to the pool and
 * the object itself is not released. Setup lays out the digits, cancels any running tween through
 * RemoveTween, and starts Move, whose completion starts the fade.
 */
using UnityEngine;

public class SpHealFont:ImageNumberText
{
    LWTween tween = null;
    Vector3 basePos = Vector3.zero;

    Color fontColor = new Color(0.972f, 0.6509f, 0.901f);


    public override void Init()
    {
        base.Init();
        CleanUp();
        transform.localScale = Vector3.one * baseScale;
    }

    public void Setup(int heal_value, Vector3 basePos, bool doAggregateDigit)
    {
        transform.localScale = Vector3.one * baseScale;

        //数字をSetする。
        SetupNumbers(false, heal_value, doAggregateDigit);
        //色をセットする
        SetColor(fontColor);

        // Cancelled after the digits are rebuilt but before the new move starts, so the old chain
        // cannot clear the new digits.
        RemoveTween();

        if (gameObject.activeInHierarchy == true)
        {
            SetAlpha(1);
            transform.position = this.basePos = basePos;
            Move();
        }
        else
        {
            OnCompleteErase();
        }
    }

    void Move()
    {
        // The target is 3/50 of a unit above basePos.
        Vector3 end_pos = basePos + Vector3.up * (3f / 50f);

        tween = LWTweenManager.I.AddTween(0.0f, 1.0f, 0.5f, 0.0f, new LWTween.Ease(LWTween.EaseType.easeInOutQuad), LWTween.MoveTo(transform, end_pos , false), OnCompleteMove);
    }

    void OnCompleteMove()
    {
        LWTween.OnUpdateDelegate del = (value) =>
        {  SetAlpha(1 - value); };

        tween = LWTweenManager.I.AddTween(0.0f, 1.0f, 0.5f, 0.5f, new LWTween.Ease(LWTween.EaseType.easeInOutQuad),del , OnCompleteErase);
    }

    /// <summary>
    /// Unlike the other number fonts, this does not call Release. It only empties the digits and
    /// resets value to 0.
    /// </summary>
    void OnCompleteErase()
    {
        CleanUp();
        value = 0;
    }

    void RemoveTween()
    {
        if (tween != null)
        {
            LWTweenManager.I.RemoveTween(tween);
            tween = null;
        }
    }
}
