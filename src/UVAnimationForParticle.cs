using UnityEngine;

//パーティクル用UVアニメーションスクリプト
[ExecuteInEditMode]
[RequireComponent(typeof(ParticleSystemRenderer))]
public class UVAnimationForParticle : MonoBehaviour 
{
    //テクスチャの縦方向の分割数
    [SerializeField,Tooltip("テクスチャの縦方向の分割数")]
	private int uSize = 1;
    
    //テクスチャの横方向の分割数
	[Tooltip("テクスチャの横方向の分割数"),SerializeField] 
    private int vSize = 1;
	
    //ループするかどうか
	[SerializeField,Tooltip("ループするかどうか")]
    private bool loop;

    //1ループにかかる時間
    [Tooltip("１ループするのにかかる秒数"),SerializeField] 
    private float duration = 1.0f;

    float uOffset;
	float vOffset;
	float timeForTile;
	int currentUIndex;
	int currentVIndex;
	float timeSinceStart;
	ParticleSystemRenderer particleRenderer;

	void Start () 
    {
		// uSize and vSize must be at least 1, since both are used as divisors; with 4 and 2 one
		// tile is 0.25 by 0.5 of the texture.
		uOffset = 1.0f / uSize;
		vOffset = 1.0f / vSize;
		
		// Time per tile step comes from duration split over the tile count uSize * vSize;
		// 1 second with 4 by 2 gives 0.125 seconds.
		timeForTile = duration / (uSize * vSize);
		timeSinceStart = 0.0f;
		particleRenderer = GetComponent<ParticleSystemRenderer>();
		particleRenderer.material.SetFloat("uOffset", uOffset);
		particleRenderer.material.SetFloat("vOffset", vOffset);
	}
	
	void Update () 
    {
		timeSinceStart += Time.deltaTime;
		
		// The next step is due at timeForTile times (v index times uSize plus u index plus 1),
		// so each tile is shown for one tile time.
		if(timeSinceStart >= (timeForTile * (currentVIndex*uSize + currentUIndex + 1))) 
        {
			currentUIndex++;
			
			// next row.
			if(currentUIndex >= uSize) 
            {
				currentUIndex = 0;
				currentVIndex++;
				
				// end of animation.
				if(currentVIndex >= vSize) 
                {
					if(loop) 
                    {
						currentVIndex = 0;
						timeSinceStart = 0.0f;
					} 
                    else
                    {
						// Without loop the animation stays on the last tile.
						currentUIndex = uSize - 1;
						currentVIndex = vSize - 1;
					}
				}
			}
			
			// In edit mode the indices still advance but the material offset is left alone.
			if (Application.isPlaying) 
			{
				particleRenderer.material.SetTextureOffset ("_MainTex", new Vector2 (currentUIndex * uOffset, currentVIndex * vOffset));
			}
		}
	}
}
