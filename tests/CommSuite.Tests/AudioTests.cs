/*
 * Checks the audio switches and players against state written for each test: the stored keys
 * decide which modes are supported, and each assertion checks both the returned flag and the value
 * read back. Missing support keys are expected to make setters fail and leave the stored value as
 * it was.
 */
using System;
using System.IO;
using System.Threading;
using CommLibs.Audio;
using CommLibs.Audio.Driver;
using CommLibs.Audio.Volume;
using Xunit;

namespace CommSuite.Tests {
    public class AudioTests {
        [Fact]
        public void MicModeFollowsTheSupportedModes() {
            // With command, beam and far support, SetBeam reads back 1 and SetNormal 2, while
            // SetVR fails with no support key for it, leaving the stored 2.
            using (var s = new StateFiles("CmdSupport=1", "BeamSupport=1", "FarSupport=1", "FarBeamState=2")) {
                FarBeam farBeam = new FarBeam();
                Assert.True(farBeam.SetBeam());
                Assert.Equal(1u, farBeam.GetFarBeamState());
                Assert.True(farBeam.SetFar());
                Assert.True(farBeam.SetNormal());
                Assert.Equal(2u, farBeam.GetFarBeamState());
                Assert.False(farBeam.SetVR());
                Assert.Equal("2", s.Read()["FarBeamState"]);
            }
            // A stored mode outside the known ones, 9, is read back unchanged.
            using (new StateFiles("CmdSupport=1", "BeamSupport=1", "FarBeamState=9"))
                Assert.Equal(9u, new FarBeam().GetFarBeamState());
            // Without CmdSupport, beam support is refused despite BeamSupport=1, and the state
            // reads 0xFF instead of the stored 1.
            using (new StateFiles("BeamSupport=1", "FarSupport=1", "FarBeamState=1")) {
                FarBeam farBeam = new FarBeam();
                Assert.False(farBeam.IsBeamSupport());
                Assert.False(farBeam.SetNormal());
                Assert.Equal(0xFFu, farBeam.GetFarBeamState());
            }
        }

        [Fact]
        public void VoiceRecognitionListensOnlyWhileOn() {
            using (var s = new StateFiles("NuanceSupport=1", "NuanceState=1", "NuanceListenState=1")) {
                Nuance nuance = new Nuance();
                Assert.Equal(1u, nuance.GetNuanceState());
                Assert.True(nuance.OnOff());
                Assert.Equal(0u, nuance.GetNuanceState());
            }
        }

        [Fact]
        public void AutoBeamTurnsOnAndOff() {
            // The stored running flag of 1 does not count while AutoBeamState is 0; after On it
            // does, and the mode comes from AutoBeamModeState.
            using (var s = new StateFiles("AutoBeamSupport=1", "AutoBeamState=0", "AutoBeamRunningState=1", "AutoBeamModeState=3")) {
                AutoFarBeam auto = new AutoFarBeam();
                Assert.False(auto.IsAutoBeamRunning());
                Assert.True(auto.On());
                Assert.True(auto.IsAutoBeamRunning());
                Assert.Equal(3u, auto.GetFarBeamAtomic());
                auto.Off();
                Assert.Equal(0u, auto.CurrentState);
            }
            using (new StateFiles("AutoBeamState=0"))
                Assert.False(new AutoFarBeam().On());
        }

        [Fact]
        public void VolumesUseTheSliderScale() {
            // A stored 0.35 shows as 35 on the slider scale and 60 is stored as 0.6000; the
            // microphone, with no stored volume, fails both ways.
            using (var s = new StateFiles("SpeakerVolume=0.35")) {
                VolumControl speaker = new VolumControl(new SpeakerVolume());
                Assert.True(speaker.GetCurrentVolume());
                Assert.Equal(35.0, speaker.CurrentVolume);
                Assert.True(speaker.SetVolume(60f));
                Assert.Equal("0.6000", s.Read()["SpeakerVolume"]);
                VolumControl mic = new VolumControl(new MicVolume());
                Assert.False(mic.GetCurrentVolume());
                Assert.False(mic.SetVolume(50f));
            }
        }

        static void WriteWav(string path, int milliseconds) {
            // 8000 one-byte mono samples a second, so 300 ms gives 2400 data bytes; 36 + size is
            // the file length less the first eight bytes.
            int rate = 8000, size = rate * milliseconds / 1000;
            using (BinaryWriter w = new BinaryWriter(File.Create(path))) {
                w.Write("RIFF".ToCharArray()); w.Write(36 + size); w.Write("WAVEfmt ".ToCharArray());
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate); w.Write((short)1); w.Write((short)8);
                w.Write("data".ToCharArray()); w.Write(size); w.Write(new byte[size]);
            }
        }

        [Fact]
        public void TestSoundPlaysForItsLengthAndStops() {
            using (var s = new StateFiles()) {
                string wav = Path.Combine(s.Dir, "test.wav");
                WriteWav(wav, 300);
                Assert.True(new SoundPlayer(wav).Play());
                // Each check uses a new SoundPlayer, so the test expects the playing and stopped
                // states to be seen by any player of the file, not held per instance.
                Assert.True(new SoundPlayer(wav).CurrentStatus);
                Thread.Sleep(400);
                Assert.True(new SoundPlayer(wav).StoppedStatus);

                new SoundPlayer(wav).Play();
                new SoundPlayer(wav).Stop();
                Assert.True(new SoundPlayer(wav).StoppedStatus);

                // A file without a wave header makes Play return false.
                File.WriteAllText(wav, "not a wave file");
                Assert.False(new SoundPlayer(wav).Play());
            }
        }
    }
}
