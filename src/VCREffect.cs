/*
 * Camera image effect. Each frame it passes the rendered image into a shared material, updates two
 * scanline values and blits through the material. The values count down at 0.6 and 0.8 per second.
 * Each jumps to a random value from 0 to 1 when it reaches zero, or by chance (4% and 5% per
 * frame).
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class VCREffect : MonoBehaviour
{
	/// <summary>
	/// Static, so all instances share one material, built from the shader of whichever instance
	/// first reads it.
	/// </summary>
	private static Material m_Material =  null;

	protected Material material
	{
		get
		{
			if (m_Material == null)
			{
				m_Material = new Material(shader);
				m_Material.hideFlags = HideFlags.DontSave;
			}
			return m_Material;
		}
	}

	public Shader shader;
    float yScanline;
    float xScanline;

	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		material.SetTexture("_VCRTex", source);

        yScanline -= Time.deltaTime * 0.6f;
        xScanline -= Time.deltaTime * 0.8f;
        
        if (yScanline <= 0f || Random.value < 0.04f) {
            yScanline = Random.value;
        }
        if (xScanline <= 0f || Random.value < 0.05f) {
            xScanline = Random.value;
        }

        material.SetFloat("_yScanline",yScanline);
        material.SetFloat("_xScanline",xScanline);

		Graphics.Blit(source, destination, material);

	}

	protected void OnDisable()
	{
        // Disabling any instance destroys the shared material; the next access creates it again.
        if (m_Material)
        {
            DestroyImmediate(m_Material);
        }
    }
}
