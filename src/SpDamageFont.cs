/*
 * Shows a pooled number that drifts away along an attack direction and then fades. Setup lays out
 * the digits, stops any running animation and starts the Move coroutine. Move's tween completion
 * starts an iTween fade, and the fade's completion releases the digits and this object back to the
 * pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpDamageFont:ImageNumberText
{

    Vector3 basePos = Vector3.zero;

    Color fontColor = new Color(99 / 255f, 143 / 255f, 231 / 255f);

    Vector3 AttackDirection = Vector3.down;


    public override void Init()
    {
        base.Init();
        CleanUp();
        transform.localScale = Vector3.one * baseScale;
    }

    public void Setup(int heal_value, Vector3 basePos, Vector3 attackDirection , bool doAggregateDigit)
    {
        transform.localScale = Vector3.one * baseScale;

        //数字をSetする。
        SetupNumbers(false, heal_value, doAggregateDigit);
        //色をセットする
        SetColor(fontColor);



        //攻撃が来た方向
        AttackDirection = attackDirection;

        // Stopping the coroutine and the named iTween lets a reused object restart with the new
        // value instead of finishing the old animation.
        StopCoroutine("Move");
        iTween.StopByName(gameObject, "HealFontErase");

        // Coroutines cannot run on an inactive object, so in that case it is released at once.
        if (gameObject.activeInHierarchy == true)
        {
            SetAlpha(1);
            transform.position = this.basePos = basePos;
            StartCoroutine("Move");
        }
        else
        {
            OnCompleteErase();
        }
    }

    IEnumerator Move()
    {
        yield return new WaitForEndOfFrame();

        // Waits for the end of the frame, then aims at a point 3/50 of attackDirection's length
        // from basePos, turned by a random angle of up to 15 degrees either way about Z.
        Vector3 end_pos = basePos + Quaternion.Euler(0, 0, UnityEngine.Random.Range(-15f, 15f)) * AttackDirection * ( 3f / 50f);

        LWTweenManager.I.AddTween(0.0f, 1.0f, 0.3f, 0.0f, new LWTween.Ease(LWTween.EaseType.easeOutQuad), LWTween.MoveTo(transform, end_pos , false), OnCompleteMove);
    }

    void OnCompleteMove()
    {
        // After a 0.5 s delay, value runs from 0 to 1 over 0.5 s. Each step goes to OnUpdateErase,
        // which sets alpha to 1 - value.
        iTween.ValueTo(gameObject,iTween.Hash("name","HealFontErase","from",0f,
                                                                    "to",1f,
                                                                    "delay",.5f,
                                                                    "time", .5f,
                                                                    "onupdate", "OnUpdateErase",
                                                                    "oncomplete", "OnCompleteErase")
        );
    }

    void OnUpdateErase(float value)
    {
        SetAlpha(1 - value);
    }

    void OnCompleteErase()
    {
        // The digits go back to the pool before the object itself.
        CleanUp();
        Release();
    }
}
