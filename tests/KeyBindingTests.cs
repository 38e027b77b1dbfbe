// Issue 4: remapping a key through the game's key-binding screen (RaldeFen.DigestedRewired) on Rewired's maps.
using RaldeFen.DigestedRewired;
using RaldeFen.DigestedRewired.Variables;
using RaldeFen.Events;
using RaldeFen.References;
using RaldeFen.Variables;
using Rewired;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class KeyBindingTests : TestWorld
    {
        [Fact]
        public void RemappedKeyDrivesTheActionAndAKeyInUseIsRefused()
        {
            ReInput.Configure(new[] { "Jump", "Interaction" }, new[] { ("Jump", KeyCode.Space), ("Interaction", KeyCode.E) });
            KeyBindingsComponent jump = null;
            Host.Build(() =>
            {
                var requested = ScriptableObject.CreateInstance<GameEvent>();
                var solved = ScriptableObject.CreateInstance<GameEvent>();
                var toReassign = ScriptableObject.CreateInstance<ActionElementMapVariable>();
                var reassigned = ScriptableObject.CreateInstance<ActionElementMapVariable>();

                var screen = Add<ScrollView>("KeyBindings").gameObject.AddComponent<KeyboardKeyBindings>();
                screen.PlayerID = new IntReference { UseConstant = true };
                jump = Add<KeyBindingsComponent>("JumpBinding");
                jump.transform.SetParent(screen.transform);
                jump.Actions = new[] { new StringReference { UseConstant = true, ConstantValue = "Jump" } };
                jump.NameOfActionToBeReassigned = new StringReference { Variable = ScriptableObject.CreateInstance<StringVariable>() };
                (jump.ActionElementMapToBeReassigned, jump.ReassignedActionElementMap, jump.ReassignKeyRequestedEvent) = (toReassign, reassigned, requested);

                var mapper = Add<Mapper>("Mapper");
                (mapper.ActionElementMapToBeReassigned, mapper.ReassignedActionElementMap) = (toReassign, reassigned);
                (mapper.PlayerID, mapper.ReassignKeySolvedEvent) = (ScriptableObject.CreateInstance<IntVariable>(), solved);
                requested.Raised += mapper.Reassign;
                solved.Raised += jump.OnReassignedKeySolved;
            });
            Host.Frame();
            Assert.Equal("Space", jump.TextKey.text);

            PressWhileRemapping(jump, KeyCode.E);
            Assert.Equal("Space", jump.TextKey.text);

            PressWhileRemapping(jump, KeyCode.J);
            Assert.Equal("J", jump.TextKey.text);
            Input.SetKey(KeyCode.J, true);
            Host.Frame();
            Assert.True(ReInput.players.GetPlayer(0).GetButton("Jump"));
            Input.SetKey(KeyCode.J, false);
            Input.SetKey(KeyCode.Space, true);
            Host.Frame();
            Assert.False(ReInput.players.GetPlayer(0).GetButton("Jump"));
        }

        private static void PressWhileRemapping(KeyBindingsComponent binding, KeyCode key)
        {
            binding.OnClick();
            Host.Frames(10);
            Input.SetKey(key, true);
            Host.Frames(3);
            Input.SetKey(key, false);
            Host.Frames(3);
        }
    }
}
