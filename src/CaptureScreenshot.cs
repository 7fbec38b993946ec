/*
 * Captures the screen into textures, and one variant blends a scaled icon onto the capture at a
 * padded offset from the bottom-left corner. Awake scales the padding and the icon by the ratio of
 * screen width to the canvas reference width. It then caches the icon as column arrays for the
 * logo coroutine. Both capture coroutines destroy the previous texture and wait for the end of the
 * frame before reading the screen. ScaledTexture resizes on the GPU: GPUScale draws into a render
 * target that stays active, and ScaledTexture reads it back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CaptureScreenshot : MonoBehaviour {

    /// <summary>
    /// The first component to wake becomes the shared instance; any later one destroys its own game
    /// object.
    /// </summary>
    public static CaptureScreenshot instance;

    public CanvasScaler cs;

    public Texture2D iconTexture;
    public int paddingX, paddingY;

    private Texture2D screenshotWithLogoTexture;
    public Texture2D ScreenshotWithLogoTexture
    {
        get { return screenshotWithLogoTexture; }
    }

    private Texture2D screenshotTexture;
    public Texture2D ScreenshotTexture
    {
        get { return screenshotTexture; }
    }

    /// <summary>
    /// Icon colours indexed [x][y], with x as column and y as row from the bottom; filled once in
    /// Awake.
    /// </summary>
    private Color[][] iconPixels;

    void Awake()
    {
        if (instance == null)
            instance = this;
        else
            Destroy(gameObject);

        // Example: screen width 1080 and reference width 720 give rate 1.5, so a padding of 20
        // becomes 30.
        float rate = Screen.width / cs.referenceResolution.x;
        paddingX = (int)(paddingX * rate);
        paddingY = (int)(paddingY * rate);

        int x = iconTexture.width;
        int y = iconTexture.height;

        // Replaces the icon with a resized copy, e.g. 100x50 at rate 1.5 becomes 150x75.
        iconTexture = ScaledTexture(iconTexture, (int)(x * rate), (int)(y * rate), FilterMode.Bilinear);
        Color[] oldColors = iconTexture.GetPixels();
        iconPixels = new Color[iconTexture.width][];
        for (int i = 0; i < iconTexture.width; i++)
        {
            iconPixels[i] = new Color[iconTexture.height];
            for (int j = 0; j < iconTexture.height; j++)
            {
                // GetPixels returns rows from the bottom up, so column i of row j sits at i + j *
                // width.
                iconPixels[i][j] = oldColors[i + j * iconTexture.width];
            }
        }
    }

    public void TakeScreenshotWithLogo()
    {
        StartCoroutine(TakeScreenshotWithLogoCoroutine());
    }
    public IEnumerator TakeScreenshotWithLogoCoroutine()
    {
        // The old capture is destroyed before a new one is made, so repeated captures do not pile
        // up textures.
        if (screenshotWithLogoTexture != null)
            Destroy(screenshotWithLogoTexture);
        
        // ReadPixels must run after the frame has finished rendering, or it reads an incomplete
        // image.
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;
        screenshotWithLogoTexture = new Texture2D(width, height, TextureFormat.RGB24, false);

        screenshotWithLogoTexture.ReadPixels(new Rect(0, 0, width, height), 0, 0);


        // icon
        int x = 0, y = 0;

        for (x = 0; x < iconPixels.Length; x++)
        {
            for (y = 0; y < iconPixels[x].Length; y++)
            {
                // Uses the icon pixel's alpha as the blend weight: alpha 0 keeps the screen
                // colour, 1 replaces it, and 0.5 averages the two.
                screenshotWithLogoTexture.SetPixel(paddingX + x, paddingY + y, Color.Lerp(screenshotWithLogoTexture.GetPixel(paddingX + x, paddingY + y), iconPixels[x][y], iconPixels[x][y].a));
            }
        }

        // Uploads the edited pixels so the texture shows the logo when drawn.
        screenshotWithLogoTexture.Apply();
    }

    public void TakeScreenshot()
    {
        StartCoroutine(TakeScreenshotCoroutine());
    }
    public IEnumerator TakeScreenshotCoroutine()
    {
        if (screenshotTexture != null)
            Destroy(screenshotTexture);
        
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;
        screenshotTexture = new Texture2D(width, height, TextureFormat.RGB24, false);

        screenshotTexture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        screenshotTexture.Apply();
    }


    /// <summary>
    /// Copies the pixel data through Color32 arrays into a new ARGB32 texture with mipmaps.
    /// </summary>
    public static Texture2D DublicateTexture(Texture2D src)
    {
        Texture2D result = new Texture2D(src.width, src.height, TextureFormat.ARGB32, true);
        result.SetPixels32(src.GetPixels32());
        return result;
    }
    /// <summary>
    /// Resizes the texture by rendering it on the GPU with the given filter
    /// </summary>
    public static Texture2D ScaledTexture(Texture2D src, int width, int height, FilterMode mode = FilterMode.Bilinear)
    {
        Rect texR = new Rect(0, 0, width, height);
        // Must run before ReadPixels below, because it leaves the scaled image in the active
        // render target that ReadPixels reads.
        GPUScale(src, width, height, mode);

        // Get rendered data back to a new texture
        Texture2D result = new Texture2D(width, height, TextureFormat.ARGB32, true);
        result.Resize(width, height);
        result.ReadPixels(texR, 0, 0, true);
        return result;
    }
 

    /// <summary>
    /// Draws src stretched over a new RenderTexture of the target size and leaves that texture as
    /// the render target for the caller to read.
    /// </summary>
    private static void GPUScale(Texture2D src, int width, int height, FilterMode fmode)
    {
        // We need the source texture in VRAM because we render with it
        src.filterMode = fmode;
        // Uploads src, with mipmaps, so the GPU draws its current pixels with the chosen filter.
        src.Apply(true);

        // Using RTT for best quality and performance
        RenderTexture rtt = new RenderTexture(width, height, 32);

        // Set the RTT in order to render to it
        Graphics.SetRenderTarget(rtt);

        // Setup 2D matrix in range 0..1, so nobody needs to care about sized
        GL.LoadPixelMatrix(0, 1, 1, 0);

        // Then clear & draw the texture to fill the entire RTT.
        GL.Clear(true, true, Color.clear);
        // The 0..1 rectangle matches the pixel matrix set above, so the texture fills the whole
        // target at any size.
        Graphics.DrawTexture(new Rect(0, 0, 1, 1), src);
    }
}
