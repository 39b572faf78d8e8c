using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The character's parts: the layered renderer's stack of render layers and the timed
// entrance sounds.
public class CharacterTests
{
	// The Game root reduced to the parts these read.
	static Game SalonRoot()
	{
		Game game = ReducedSalon.GameRoot();
		game.accessoryManager = game.gameObject.AddComponent<AccessoryManager>();
		game.audioManager = new AudioManager();
		game.audioManager.audioHub = game.gameObject.AddComponent<AudioHub>();
		return game;
	}

	[Fact]
	public void LayersStackUpAndCloseUpWhenOneBelowIsFreed()
	{
		Host.Reset();
		SalonRoot();
		GameObject characterObject = new GameObject("Anna");
		characterObject.SetActive(false);
		Character character = characterObject.AddComponent<Character>();
		character.transform.position = new Vector3(0f, 0f, 2f);
		CharacterLayeredRenderer layers = character.layeredRenderer;
		layers.Init(character);

		LayerOrder particles = layers.GetLayerOrder();
		LayerOrder hat = layers.GetLayerOrder();
		LayerOrder glasses = layers.GetLayerOrder();
		Assert.Equal(new[] { 0, 1, 2 }, new[] { particles.order, hat.order, glasses.order });
		Assert.Equal(3, layers.GetTopLayerCount());
		// In the salon layer 0 is 0.1 in front of the character, and each one 0.01 further.
		Assert.Equal(2.12f, glasses.renderZOffset, 4);

		layers.FreeLayerOrder(hat);
		layers.FreeLayerOrder(hat);
		Assert.Equal(2, layers.GetTopLayerCount());
		Assert.Equal(1, glasses.order);

		// The depths follow the character on the next update.
		character.transform.position = new Vector3(0f, 0f, 3f);
		layers.UpdateLayerOrder();
		Assert.Equal(3.1f, particles.renderZOffset, 4);
		Assert.Equal(3.11f, glasses.renderZOffset, 4);

		// A freed layer never passes for the top one, even with the stack empty.
		layers.FreeLayerOrder(glasses);
		layers.FreeLayerOrder(particles);
		Assert.Equal(0, layers.GetTopLayerCount());
		Assert.NotEqual(layers.GetTopLayerCount() - 1, particles.order);
		Assert.Equal(0, layers.GetLayerOrder().order);
		Root.root = null;
	}

	[Fact]
	public void EntranceSoundsPlayOnceEachAtTheirTimeFromTheFirstRun()
	{
		Host.Reset();
		AudioHub audioHub = SalonRoot().audioManager.audioHub;
		audioHub.footstepSounds = CharacterBuilder.Sound("Footstep", 5f);
		audioHub.jumpSound = CharacterBuilder.Sound("Jump", 5f);
		SimplyAudio simplyAudio = new GameObject("SimplyAudio").AddComponent<SimplyAudio>();
		CharacterTimedSoundEffects effects = new CharacterTimedSoundEffects();
		effects.effects = new[] {
			new TimedSoundEffect { type = TimedSoundEffectType.Jump, time = 0.5f },
			new TimedSoundEffect { type = TimedSoundEffectType.Footstep, time = 0.1f },
		};
		TimedSoundEffectRunner runner = new TimedSoundEffectRunner(effects);
		// Time passes before the entrance: the clock starts with the first Run.
		Host.RunFrames(30);

		float start = Time.time;
		var firstHeard = new Dictionary<string, float>();
		for (int frame = 0; frame < 60; frame++) {
			runner.Run();
			foreach (AudioSource source in simplyAudio.GetComponentsInChildren<AudioSource>()) {
				if (source.isPlaying && !firstHeard.ContainsKey(source.clip.name)) {
					firstHeard[source.clip.name] = Time.time - start;
				}
			}
			Host.RunFrame(0.02f);
		}

		Assert.InRange(firstHeard["Footstep"], 0.1f, 0.12f);
		Assert.InRange(firstHeard["Jump"], 0.5f, 0.52f);
		// Once each: a second play would take another source.
		Assert.Equal(2, simplyAudio.GetComponentsInChildren<AudioSource>().Count(source => source.isPlaying));
		Root.root = null;
	}
}
