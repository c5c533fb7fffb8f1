/*
 * Fills and animates the character information panel: name, parameter and skill windows plus a
 * bust image and the 3D model view. Setup fills every part and enters 3D mode. ChangeDispMode
 * toggles between 3D mode, where the bust is dimmed behind the model, and 2D mode, where the bust
 * comes forward and the model is dimmed.
 */
using UnityEngine;

public class UI_GachaCharaInformation : MonoBehaviour {
    [SerializeField]
    private UISprite bg;
    public GameObject button;
    public UIPanel panel;
    public UITexture bastup;
    public UITexture modelView;
    public UISprite modelBasePlate;
    public UI_GachaCharaNameWindow nameWindow;
    public UI_GachaCharaParameterWindow parameter;
    public UI_GachaCharaSkillWindow skill;

    /// <summary>
    /// Set back to true by every Setup, so the first ChangeDispMode after Setup switches to 2D.
    /// </summary>
    bool is3D = true;
    
    public void Setup(GachaMaster.CardAd card)
    {
        // The name window receives the shared panel before its own Setup runs.
        nameWindow.panel = panel;

        nameWindow.Setup(card);
        parameter.Setup(card);
        skill.Setup(card);
        bastup.mainTexture = Singleton<ResourceManager>.I.Load(CardModel.Param.GetImagePath(CardModel.Param.ImageKind.Bust, card.cId)) as Texture2D;

        is3D = true;
        SetupDisp3D(new Color(1, 1, 1, 0));
    }

    public void Hide()
    {
        bastup.alpha = 0;
        modelView.alpha = 0;
        nameWindow.Close();
    }

    /// <summary>
    /// Used when there is no ad to show: the windows and both images are hidden, the button moves
    /// to (0, -84) and the background narrows to 220.
    /// </summary>
    public void SetupSimple()
    {
        nameWindow.Close();
        parameter.Close();
        skill.Close();

        bastup.gameObject.SetActive(false);
        modelView.gameObject.SetActive(false);
        modelBasePlate.gameObject.SetActive(false);
        button.transform.localPosition = new Vector3(0, -84, 0);
        bg.width = 220;
    }
    public void ChangeDispMode()
    {
        is3D = !is3D;
        if (is3D)
        {
            SetupDisp3D(new Color(1, 1, 1, 1));
        }
        else
        {
            SetupDisp2D();
        }
    }

    /// <summary>
    /// Any existing TweenColor on the bust is destroyed first so only one fade drives it. The depth
    /// order here is bust 4, plate 5, model 6, drawing the model on top; SetupDisp2D reverses it.
    /// </summary>
    private void SetupDisp3D(Color startColor)
    {
        TweenColor tweenColor = bastup.gameObject.GetComponent<TweenColor>();
        if (tweenColor != null)
        {
            Destroy(tweenColor);
        }
        tweenColor = bastup.gameObject.AddComponent<TweenColor>();
        tweenColor.from = startColor;
        tweenColor.to = new Color(0.23f, 0.23f, 0.23f, 1);
        tweenColor.duration = 0.5f;
        // The fade begins from the bust's current color rather than from startColor.
        tweenColor.SetStartToCurrentValue();
        tweenColor.PlayForward();


        // The name window slides to its rightX here and to its leftX in 2D mode, over 0.5 seconds.
        iTween.MoveTo(nameWindow.gameObject, iTween.Hash(
                    "x", nameWindow.rightX,
                    "islocal", true,
                    "time", 0.5f
                    ));

        modelView.color = new Color(1, 1, 1, 1);
        modelBasePlate.color = new Color(1, 1, 1, 1);

        bastup.depth = 4;
        modelView.depth = 6;
        modelBasePlate.depth = 5;
    }

    private void SetupDisp2D()
    {
        TweenColor tweenColor = bastup.gameObject.GetComponent<TweenColor>();
        if (tweenColor != null)
        {
            Destroy(tweenColor);
        }
        tweenColor = bastup.gameObject.AddComponent<TweenColor>();
        tweenColor.from = new Color(0.23f, 0.23f, 0.23f, 1);
        tweenColor.to = new Color(1, 1, 1, 1);
        tweenColor.duration = 0.5f;


        iTween.MoveTo(nameWindow.gameObject, iTween.Hash(
                    "x", nameWindow.leftX,
                    "islocal", true,
                    "time", 0.5f
                    ));

        modelView.color = new Color(0.23f, 0.23f, 0.23f, 1);
        modelBasePlate.color = new Color(0.23f, 0.23f, 0.23f, 1);

        bastup.depth = 6;
        modelView.depth = 5;
        modelBasePlate.depth = 4;
    }

    /// <summary>
    /// onComplete is invoked before this method returns, not at the end of the 0.5-second fade.
    /// </summary>
    public void Close(System.Action onComplete)
    {
        TweenColor tweenColor = bastup.gameObject.GetComponent<TweenColor>();
        if (tweenColor != null)
        {
            Destroy(tweenColor);
        }
        tweenColor = bastup.gameObject.AddComponent<TweenColor>();
        tweenColor.from = new Color(1, 1, 1, 0.5f);
        tweenColor.to = new Color(1, 1, 1, 0);
        tweenColor.duration = 0.5f;

        if (onComplete != null)
        {
            onComplete();
        }
    }
}
