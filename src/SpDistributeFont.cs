/*
 * Shows a pooled number that rises a short distance, fades out, then releases itself. Setup
 * cancels any pending tween, lays out the digits and starts Move. Each tween's completion callback
 * starts the next step, and the last one releases the digits and the object.
 */
using UnityEngine;

public class SpDistributeFont:ImageNumberText
{
    LWTween tween = null;
    Vector3 basePos = Vector3.zero;

    Color fontColor = new Color(99 / 255f, 143 / 255f, 231 / 255f);


    public override void Init()
    {
        base.Init();
        CleanUp();
        transform.localScale = Vector3.one * baseScale;
    }

    public void Setup(int heal_value, Vector3 basePos, bool doAggregateDigit)
    {
        transform.localScale = Vector3.one * baseScale;


        // Removing the old tween stops its callbacks from fading or releasing the object after it
        // has been set up again.
        if (tween != null)
        {
            LWTweenManager.I.RemoveTween(tween);
            tween = null;
        }

        SetupNumbers(false, heal_value, doAggregateDigit);
        SetColor(fontColor);

        // An inactive object is released at once instead of animated.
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
        // Rises 3/50 of a unit straight up from basePos.
        Vector3 end_pos = basePos + Vector3.up * (3f / 50f);

        tween = LWTweenManager.I.AddTween(0.0f, 1.0f, 0.5f, 0.0f, new LWTween.Ease(LWTween.EaseType.easeInOutQuad), LWTween.MoveTo(transform, end_pos , false), OnCompleteMove);
    }

    void OnCompleteMove()
    {
        // Fade step: alpha follows 1 - value as value goes from 0 to 1.
        LWTween.OnUpdateDelegate del = (value) =>
        {  SetAlpha(1 - value); };

        tween = LWTweenManager.I.AddTween(0.0f, 1.0f, 0.5f, 0.5f, new LWTween.Ease(LWTween.EaseType.easeInOutQuad),del , OnCompleteErase);
    }

    void OnCompleteErase()
    {
        CleanUp();
        Release();
    }
}
