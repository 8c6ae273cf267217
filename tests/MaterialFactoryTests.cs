/*
 * Checks MaterialFactory's cache. Get returns one material per shader name, named from the path
 * and marked DontSave, and throws ArgumentException for a shader that was never registered. After
 * Dispose and one frame the material is destroyed, and the next Get builds a new one.
 */
using System;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

// The engine's state is global, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MaterialFactoryTests
{
    [Fact]
    public void OneMaterialPerShaderName_DestroyedOnDispose()
    {
        // Reset clears the engine's global state so that shaders and objects from earlier tests
        // are gone.
        Engine.Reset();
        Shader.Register("Hidden/Post FX/Blit");
        var factory = new MaterialFactory();
        var blit = factory.Get("Hidden/Post FX/Blit");
        Assert.Same(blit, factory.Get("Hidden/Post FX/Blit"));
        // The material name is built from the shader path: "Hidden/Post FX/Blit" gives "PostFX -
        // Blit".
        Assert.Equal("PostFX - Blit", blit.name);
        Assert.Equal(HideFlags.DontSave, blit.hideFlags);
        Assert.Throws<ArgumentException>(() => factory.Get("No/Such/Shader"));

        factory.Dispose();
        // The frame lets the destruction that Dispose requested take effect.
        Engine.Frame(1f / 60);
        // == null uses Unity's overloaded equality, which reports a destroyed object as null even
        // though the C# reference still exists.
        Assert.True(blit == null);
        var fresh = factory.Get("Hidden/Post FX/Blit");
        Assert.NotSame(blit, fresh);
        Assert.True(fresh != null);
    }
}
