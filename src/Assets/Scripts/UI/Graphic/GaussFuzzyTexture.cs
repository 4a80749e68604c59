/*
 * Passes a Gaussian blur setup to the material of the attached RawImage: blur radius, texture size
 * and the summed Gaussian weight over the (2·radius+1)² sample grid. Start pushes these values
 * once, and SetRidius pushes them again when the radius changes.
 */
using UnityEngine;

public class GaussFuzzyTexture : MonoBehaviour
{


    #region  调节模糊纹理的程度 建议在1-30之间

    public int _BlurRadius = 5;   // 模糊半径
    #endregion


    [SerializeField]
    private int _TextureSize = 128; //修改纹理大小 建议使用2的幂

    /// <summary>
    /// Taken from the RawImage in Awake, so SetMatProperty needs Awake to have run first.
    /// </summary>
    Material mat;         // 挂载模糊效果纹理的材质


    float space;            //重量/总面积  
    float rho;              //高斯公式所需参数  

    void Awake()
    {
        //得到要显示模糊效果纹理的材质
        mat = GetComponent<UnityEngine.UI.RawImage>().material;
    }
    void Start()
    {
        SetMatProperty();
        Count();
    }
    void SetMatProperty()
    {
        // 将相应的参数传递到材质中
        space = 1.0f / (_TextureSize);
        // Sigma is one third of the radius in texture space; with radius 5 and size 128, space is
        // 0.0078125 and rho is about 0.0130.
        rho = (float)(_BlurRadius * space / 3.0);

        // GetTotal reads space and rho, so both must be set above before this call.
        mat.SetFloat("_WeightTotal", GetTotal);
        mat.SetFloat("_BlurRadius", _BlurRadius);
        mat.SetFloat("_TextureSize", _TextureSize);
    }
    void Update()
    {

    }

    // 计算权重 
    float Count()
    {
        float weightResult = 0;
        for (int i = -_BlurRadius; i <= _BlurRadius; i++)
        {
            for (int j = -_BlurRadius; j <= _BlurRadius; j++)
            {
                weightResult = GetGaussianDistribution(i * space, j * space, rho) / GetTotal;
            }
        }
        return weightResult;
    }
    // 根据整张纹理中某处像素点的坐标,计算其模糊后颜色的公式,此方法仅计算权重
    float GetGaussianDistribution(float x, float y, float rho)
    {
        //这个公式是求，每个像素的高斯加权系数
        double g = 1.0f / System.Math.Sqrt(2.0f * 3.14f * rho * rho);
        return (float)g * Mathf.Exp(-(x * x + y * y) / (2.0f * rho * rho));
    }
    // 获取权重总和
    float GetTotal
    {
        get
        {
            float totalResult = 0;
            // With radius 5 this sums 11 × 11 = 121 samples.
            for (int x = -_BlurRadius; x <= _BlurRadius; x++)
            {
                for (int y = -_BlurRadius; y <= _BlurRadius; y++)
                {
                    totalResult += GetGaussianDistribution(x * space, y * space, rho);
                }
            }
            return totalResult;
        }
    }

    // 外部更改 边缘虚化程度的接口
    public float SetRidius
    {
        get
        {
            return _BlurRadius;
        }
        set
        {
            // The value is truncated, so 7.9 becomes 7, before the material is updated.
            _BlurRadius = (int)value;
            SetMatProperty();
        }
    }
}
