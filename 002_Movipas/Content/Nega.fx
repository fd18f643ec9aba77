sampler TextureSampler : register(s0);

float4 PixelShaderFunction(float4 tint : COLOR0, float2 texCoord : TEXCOORD0) : COLOR0
{
    float4 color = tex2D(TextureSampler, texCoord) * tint;
    color.rgb = 1.0 - color.rgb;
    return color;
}

technique Nega
{
    pass Pass1
    {
        PixelShader = compile ps_2_0 PixelShaderFunction();
    }
}
