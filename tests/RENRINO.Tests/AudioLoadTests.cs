/*
 * Exercises the resource loader's reference counting, game-object cache and failure paths, then
 * background music mute, volume fade and pause, and playback on an object with a single audio
 * source. Loader results arrive through promise callbacks, so each one is awaited with
 * World.Until.
 */
using RENRINO.Unity.FrameWork;
using RENRINO.Unity.Project.Audio.Group;
using RENRINO.Unity.Project.Load;
using UnityEngine;
using Xunit;

namespace RENRINO.Tests
{
    public class AudioLoadTests
    {
        [Fact]
        public void LoaderCountsReferencesAndPoolsGameObjects()
        {
            World.Init();
            var loader = new Loader();
            const string url = "res:UITest/Tip";
            TextAsset a = null, b = null;
            // Two loads of the same url must give the same asset and count two references.
            loader.Load<TextAsset>(url).Then(t => { a = t; });
            loader.Load<TextAsset>(url).Then(t => { b = t; });
            Assert.True(World.Until(() => a != null && b != null));
            Assert.Same(a, b);
            Assert.Equal(2, loader.ReferenceCount(url));
            GameObject[] none = { };                     // no batch of a text asset: a logged failure, not a throw
            loader.LoadGameObject(url, 2).Then(g => { none = g; });
            Assert.True(World.Until(() => none == null));
            // Unloading by asset drops one reference; unloading by url removes the asset
            // altogether.
            loader.Unload(a);
            Assert.Equal(1, loader.ReferenceCount(url));
            loader.Unload(url);
            Assert.False(loader.HasAsset(url));

            const string view = "res:UITest/Win";
            GameObject go = null; GameObject[] gos = null;
            loader.LoadGameObject(view).Then(g => { go = g; });
            Assert.True(World.Until(() => go != null));
            // Unloading with true puts the object in the cache, inactive; the next batch of two
            // reuses it, empties the cache and counts two references.
            loader.UnloadGameObject(true, go);
            Assert.Equal(1, loader.CacheCount(view));
            Assert.False(go.activeInHierarchy);
            loader.LoadGameObject(view, 2).Then(g => { gos = g; });
            Assert.True(World.Until(() => gos != null));
            Assert.Contains(go, gos);
            Assert.True(go.activeInHierarchy);           // taken out of the inactive cache root
            Assert.Equal(2, loader.ReferenceCount(view));
            Assert.Equal(0, loader.CacheCount(view));

            bool loaded = false;                         // no asset bundles here: a logged failure, not a throw
            // Set only when the callback gets null, so the test waits for the failed load to
            // finish.
            loader.Load<TextAsset>("ab:1001").Then(t => { loaded = t == null; });
            Assert.True(World.Until(() => loaded));
        }

        [Fact]
        public void AudioPlaysWithSavedMuteVolumeAndFade()
        {
            UITests.Launch();
            var audio = FrameWork.AudioMgr;
            audio.SetBackgroundIsMute(true);             // as the game does at start, before any sound
            audio.SetBackgroundVolume(0.5f);
            // The source is expected to start below 0.5 and rise to exactly 0.5, so a fade-in must
            // be running.
            uint id = audio.PlayBackgroundMusic("UITest/Beep", true, 0.5f);
            var source = SoundGroup.GetGroup(audio.BackgroundGroupName).Go.GetComponent<AudioSource>();
            Assert.True(World.Until(() => source.isPlaying));
            Assert.True(source.mute && source.volume < 0.5f);
            Assert.True(World.Until(() => source.volume == 0.5f, 2));
            Assert.True(audio.Pause(id));
            Assert.True(World.Until(() => !source.isPlaying));
            // Id 0 matches no playing sound, so Pause returns false.
            Assert.False(audio.Pause(0));
            audio.SetBackgroundIsMute(false);
            Assert.False(source.mute);
            Assert.True(audio.StopBackgroundMusic("UITest/Beep"));

            var single = Object.Instantiate(Resources.Load<GameObject>("UITest/SingleSource"));   // one source, no cover
            uint first = audio.Play("UITest/Beep", "Single", single);
            // The only source is still busy with the first sound, so the second play gets no
            // source and its id can't be paused.
            uint second = audio.Play("UITest/Beep", "Single", single);
            Assert.True(audio.Pause(first));             // the busy source is not taken over
            Assert.False(audio.Pause(second));
            Object.Destroy(single);
        }
    }
}
