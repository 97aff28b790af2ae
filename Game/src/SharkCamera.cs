/*
 * Lazily creates one camera from the Prefabs/Map/SharkCamera resource that survives scene loads,
 * and lazily gives it a 512x512 render texture with a 24-bit depth buffer, which RoleTexture
 * shows; Hide only deactivates its GameObject.
 */
using UnityEngine;

public class SharkCamera : MonoBehaviour {

	public static SharkCamera mInstance;

    public static SharkCamera Instance
    {
        get
        {
			// Unity's == also treats a destroyed object as null, so a destroyed camera is
			// recreated from the prefab on next access.
			if (mInstance == null) 
			{
				GameObject go =GameObject.Instantiate(Resources.Load("Prefabs/Map/SharkCamera")as GameObject);
                mInstance = go.GetComponent<SharkCamera>();
				DontDestroyOnLoad (go);
			}
			
            return mInstance;
        }
    }


    public Texture mTexture;

    public Texture texture
    {
        get
        {
            if (mTexture == null)
            {
                RenderTexture rt = new RenderTexture(512,512,24);
                
                Camera c = this.GetComponent<Camera>();
                c.targetTexture = rt;
                // The texture is built once per camera and kept in mTexture, so later reads reuse
                // it.
                mTexture = c.targetTexture;
            }

            return mTexture;
        }
    }

    public void Hide() 
	{
		gameObject.SetActive (false);
	}
}
