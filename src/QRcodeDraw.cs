/*
 * Builds QR code textures with ZXing and combines them with other images in Unity. ShowCode and
 * CreateQRImage each encode a string into a new Texture2D. CreateQRImage uses the highest error
 * correction level, then overwrites a square at the centre with a scaled copy of an icon.
 * MixImagAndQRCode copies a code texture onto a copy of a base image. TextureToTexture2D turns any
 * Texture into a readable RGBA32 Texture2D through a temporary render texture. All methods are
 * static and keep no state.
 */
using UnityEngine;
using ZXing;
using ZXing.QrCode;
using ZXing.Common;

/// <summary>
/// 描述：QRcode生成
/// </summary>
public class QRcodeDraw
{
    /// <summary>
    /// QRcode生成
    /// </summary>
    /// <param name="content">内容</param>
    /// <param name="width">宽度</param>
    /// <param name="height">高度</param>
    /// <returns></returns>
    public static Texture2D ShowCode(string content, int width, int height)
    {
        // ShowCode creates a texture of width by height, so Write must return exactly width*height
        // colors for SetPixels32 to fill it.
        //编码器
        BarcodeWriter writer = new BarcodeWriter();
        // Margin 0 removes the quiet zone, so the modules reach the edges of the texture.
        EncodingOptions options = new EncodingOptions()
        {
            Width = width,
            Height = height,
            Margin = 0
        };
        //编码UTF-8
        options.Hints.Add(EncodeHintType.CHARACTER_SET, "UTF-8");
        //编码方式
        writer.Format = BarcodeFormat.QR_CODE;
        writer.Options = options;
        //将字符串信息编码成颜色矩阵
        Color32[] c32 = writer.Write(content);
        Texture2D t2d = new Texture2D(width, height);
        //对应颜色矩阵赋值
        t2d.SetPixels32(c32);
        // Apply uploads the pixels set on the CPU side to the GPU; without it the texture would
        // still render with its old contents.
        t2d.Apply();

        return t2d;
    }


    /// <summary>
    /// 生成含图片的二维码
    /// </summary>
    /// <param name="content"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <param name="centerIcon">中间icon</param>
    /// <returns></returns>
    public static Texture2D CreateQRImage(string content, int width, int height, Texture2D centerIcon)
    {
        // The raw writer returns a BitMatrix of modules rather than colors, so the pixels are
        // painted one by one below.
        MultiFormatWriter writer = new MultiFormatWriter();
        System.Collections.Generic.Dictionary<EncodeHintType, object> hints = new System.Collections.Generic.Dictionary<EncodeHintType, object>();
        hints.Add(EncodeHintType.CHARACTER_SET, "UTF-8");//编码    
        hints.Add(EncodeHintType.MARGIN, 1);         //边框
        // Level H lets about 30% of the code be damaged and still decode, which leaves room for
        // the icon drawn over the centre.
        hints.Add(EncodeHintType.ERROR_CORRECTION, ZXing.QrCode.Internal.ErrorCorrectionLevel.H); //设置二维码的容错性，目前设置的最高容错性
        // The texture below is sized from the matrix's own Width and Height, not from the
        // requested width and height.
        BitMatrix bm = writer.encode(content, BarcodeFormat.QR_CODE, width, height, hints);
        //接下来的逻辑就很清晰了，首先利用Texture2D类做出二维码，宽高为刚才读取的宽高
        int w = bm.Width;
        int h = bm.Height;

        Texture2D map = new Texture2D(w, h);
        for (int x = 0; x < h; x++)
        {
            for (int y = 0; y < w; y++)
            {
                // The matrix is indexed as [column, row]; a set bit is a dark module and becomes
                // black, and every other pixel becomes white.
                if (bm[y, x])
                {
                    map.SetPixel(y, x, Color.black);
                }
                else
                {
                    map.SetPixel(y, x, Color.white);
                }
            }
        }
        //根据中间图片的宽度计算中间区域的半边长
        int iconR = 45;
        // iconR is the half side of the centre square, and this chain divides the icon width by 1
        // to 6 in 45-pixel steps of width. For a 100-pixel icon, 90 < 100 <= 135 gives iconR = 100
        // / 3 = 33, so the square is 67 pixels across. Icons of 45 pixels or less keep their full
        // width as the half side.
        if (centerIcon.width <= iconR)
        {
            iconR = centerIcon.width;
        }
        else if (iconR < centerIcon.width && centerIcon.width <= 90)
        {
            iconR = centerIcon.width / 2;
        }
        else if (90 < centerIcon.width && centerIcon.width <= 135)
        {
            iconR = centerIcon.width / 3;
        }
        else if (135 < centerIcon.width && centerIcon.width <= 180)
        {
            iconR = centerIcon.width / 4;
        }
        else if (180 < centerIcon.width && centerIcon.width <= 225)
        {
            iconR = centerIcon.width / 5;
        }
        else
        {
            iconR = centerIcon.width / 6;
        }

        //求出中心点
        int x0 = map.width / 2;
        int y0 = map.height / 2;
        int a = iconR;
        int b = iconR;
        Debug.LogError("宽 " + centerIcon.width + "处理后  " + a);
        int m = 0;
        int n = 0;
        //遍历每个像素块
        for (int x = 0; x < h; x++)
        {
            for (int y = 0; y < w; y++)
            {
                m = x - x0;
                n = y - y0;
                if (Mathf.Abs(m) <= a && Mathf.Abs(n) <= b)
                {
                    // The sample index is the offset (m + a) times the integer ratio
                    // centerIcon.width / iconR, then halved. With a 100-pixel icon and iconR 33
                    // the ratio is 3, so offsets -33..33 read icon pixels 0..99.
                    map.SetPixel(x, y, centerIcon.GetPixel((m + a) * (centerIcon.width / iconR) / 2, (n + b) * (centerIcon.width / iconR) / 2));
                }
            }
        }
        // One Apply after both loops uploads the QR pixels and the icon pixels together.
        map.Apply();
        return map;
    }

    /// <summary>
    /// 生成带logo的二维码
    /// </summary>
    /// <param name="tex_base">背景图</param>
    /// <param name="tex_code">二维码</param>
    /// <returns></returns>
    public static Texture2D MixImagAndQRCode(Texture2D tex_base, Texture2D tex_code, int ww, int hh)
    {
        // Instantiate makes a copy, so tex_base itself is left unchanged.
        Texture2D tex = UnityEngine.Object.Instantiate(tex_base);

        Vector2 startPos = new Vector2((float)(tex_base.width - tex_code.width) / tex_base.width, (float)(tex_base.height - tex_code.height) / tex_base.height);

        for (int x = 0; x < tex_code.width; x++)
        {
            for (int y = 0; y < tex_code.height; y++)
            {
                // startPos.x * tex_base.width equals tex_base.width - tex_code.width, so the
                // target column is tex_base.width - 2 * tex_code.width + x - ww. A 500-pixel base
                // and a 200-pixel code with ww 0 place the code at columns 100 to 299; rows work
                // the same way with hh.
                float _x = startPos.x * tex_base.width - tex_code.width + x;
                float _y = startPos.y * tex_base.height - tex_code.height + y;

                Color thatPixelColor = tex_code.GetPixel(x, y);
                tex.SetPixel((int)_x - ww, (int)_y - hh, thatPixelColor);
            }
        }
        tex.Apply();
        return tex;
    }
    public static Texture2D TextureToTexture2D(Texture texture)
    {
        Texture2D texture2D = new Texture2D(texture.width, texture.height, TextureFormat.RGBA32, false);

        // The active render texture is saved so it can be restored after the read.
        RenderTexture currentRT = RenderTexture.active;
        RenderTexture renderTexture = RenderTexture.GetTemporary(texture.width, texture.height, 32);
        Graphics.Blit(texture, renderTexture);

        // ReadPixels copies from whichever render texture is active, so the blitted copy must be
        // made active first.
        RenderTexture.active = renderTexture;
        texture2D.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
        texture2D.Apply();

        // The earlier target is restored, and the temporary texture goes back to the pool that
        // GetTemporary draws from.
        RenderTexture.active = currentRT;
        RenderTexture.ReleaseTemporary(renderTexture);
        return texture2D;
    }

}
