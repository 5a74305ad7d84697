// Job 21: CuriousSound loads its sets from the manifests and plays sounds, loops, music cross-fades and VO chains.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SoundTests : Sim
{
	[Fact]
	public void LoadedSetsPlaySoundsLoopsCrossFadesAndVOChains()
	{
		var sound = CuriousSound.instance;
		// A clip loaded on its own before its set: the set's load still loads the others.
		sound.LoadSFXClips("ui-click-1", CuriousSoundSFX.All);
		sound.LoadMusicClips("hub", CuriousSoundMusic.All);
		sound.LoadVOClips("tut-connection-1", CuriousSoundVO.Tutorials);
		sound.LoadSFXSet(CuriousSoundSFX.All);
		sound.LoadMusicSet(CuriousSoundMusic.All);
		sound.LoadVOSet(CuriousSoundVO.Tutorials);
		var sources = sound.GetComponents<AudioSource>(); // music, SFX, VO
		Advance(0.1f);

		sound.PlaySound("ui-click-1");
		Assert.True(sources[1].isPlaying);
		sound.PlaySoundLooping("searching-loop", 0.5f);
		Advance(2f);
		Assert.False(sources[1].isPlaying);
		Assert.True(sound.IsSoundLoopPlaying("searching-loop"));
		sound.SetSoundLoopingVolume("searching-loop", 0.2f);
		Assert.Equal(0.2f, sound.GetSoundLoopingVolume("searching-loop"));
		sound.StopSoundLooping("searching-loop");
		Assert.False(sound.IsSoundLoopPlaying("searching-loop"));

		// Music: the idle source fades from volume 1 to 0, then "hub" fades in to 0.8; then a faster cross-fade to "game".
		sound.PlayMusicCrossFade("hub", 0.8f);
		Advance(1.05f);
		Assert.True(sound.IsMusicPlaying("hub"));
		Advance(0.5f);
		Assert.InRange(sources[0].volume, 0.3f, 0.6f);
		Advance(0.5f);
		Assert.Equal(0.8f, sources[0].volume);
		sound.PlayMusicCrossFade("game", 0.5f, 2f, 2f);
		Advance(0.2f);
		Assert.InRange(sources[0].volume, 0.3f, 0.5f);
		Assert.Equal("hub", sources[0].clip.name);
		Advance(0.3f);
		Assert.Equal("game", sources[0].clip.name);
		Assert.InRange(sources[0].volume, 0.1f, 0.4f);
		Advance(0.5f);
		Assert.Equal(0.5f, sources[0].volume);

		// Stopped, the track cross-fades in again; stopped during a cross-fade, the music stays off.
		sound.StopMusic();
		Assert.False(sources[0].isPlaying);
		sound.PlayMusicCrossFade("game", 0.5f, 2f, 2f);
		Advance(0.5f);
		Assert.True(sound.IsMusicPlaying("game"));
		sound.PlayMusicCrossFade("hub");
		Advance(0.2f);
		sound.StopMusic();
		Advance(2f);
		Assert.False(sources[0].isPlaying);

		// A chain of two 1 s lines, each after a 0.5 s delay, ends once with the last line's id.
		var done = new List<string>();
		sound.OnVOChainComplete += done.Add;
		string[] lines = { "tut-connection-1", "tut-connection-2" };
		Assert.Equal(2f, sound.GetVOChainTime(lines, CuriousSoundVO.Tutorials));
		sound.PlayVOChain(lines, CuriousSoundVO.Tutorials, 1f, 0.5f);
		Advance(1f);
		Assert.True(sound.IsVOPlaying(lines[0], CuriousSoundVO.Tutorials));
		Advance(1.5f);
		Assert.True(sound.IsVOPlaying(lines[1], CuriousSoundVO.Tutorials));
		Assert.Empty(done);
		Advance(1f);
		Assert.Equal(new[] { "tut-connection-2" }, done);
		Assert.False(sound.IsVOPlaying(lines[1], CuriousSoundVO.Tutorials));
	}
}
