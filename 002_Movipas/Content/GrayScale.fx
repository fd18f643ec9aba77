sampler TextureSampler : register(s0);

float4 PixelShaderFunction(float4 tint : COLOR0, float2 texCoord : TEXCOORD0) : COLOR0
{
    float4 color = tex2D(TextureSampler, texCoord) * tint;
    color.rgb = dot(color.rgb, float3(0.299, 0.587, 0.114));
    return color;
}

technique GrayScale
{
    pass Pass1
    {
        PixelShader = compile ps_2_0 PixelShaderFunction();
    }
}
