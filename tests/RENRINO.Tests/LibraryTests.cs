/*
 * Tests for library code: grid path finding, steering behaviours and the kinematic character,
 * their MonoBehaviour wrappers, camera dragging, the two-way and two-key dictionaries, coroutine
 * waits on animator and animation state, and picking a random array element. Steering behaviours
 * are checked through Steer and Push, which attach a character and ask for one steer over 0.1
 * seconds. Path finding goes through PathCost, which builds a map with a wall and prices the path
 * it finds.
 */
using System.Linq;
using Game.Camera;
using RENRINO.SteeringBehaviour.Behaviour;
using RENRINO.SteeringBehaviour.Behaviour.Extend;
using RENRINO.SteeringBehaviour.Core;
using RENRINO.SteeringBehaviour.Interface;
using RENRINO.SteeringBehaviour.Mono;
using RENRINO.SteeringBehaviour.SteeringBehaviour.Mono;
using RENRINO.Unity.Core.Extension.Dictionary;
using RENRINO.Unity.Project.Coroutine;
using UnityEngine;
using Xunit;
using V3 = System.Numerics.Vector3;

namespace RENRINO.Tests
{
    public class LibraryTests
    {
        /// <summary>
        /// A grid model whose only behaviour is blocking: CanPass is false for a wall cell, and the
        /// set hooks do nothing.
        /// </summary>
        private class Cell : IPathFinderMapGridModel
        {
            public bool Wall;
            public IMapGrid MapGrid { get; set; }
            public void OnSet() { }
            public void OnCancelSet() { }
            public bool CanPass() => !Wall;
        }

        /// <summary>The cost of the path found on a 7x7 map with a wall at x from y0 to y1: 10 a straight step, 14 a diagonal one.</summary>
        private static int PathCost(PathFinder.EnumFinderType type, int x, int y0, int y1, MapGridPos start, MapGridPos goal)
        {
            // The cells run from (0, 0) to (6, 6), and each one gets a model that is a wall only
            // on column x between rows y0 and y1.
            var map = new Map.Square<MapGrid<Cell>>(1, new MapGridPos(6, 6));
            foreach (var grid in map.MapGridList) grid.Model = new Cell { Wall = grid.Pos.x == x && grid.Pos.y >= y0 && grid.Pos.y <= y1 };
            var path = new PathFinder<Cell>(type, map).FindPath(map.GetMapGrid(start), map.GetMapGrid(goal));
            // The path comes back goal first and start last.
            Assert.Equal(goal, path[0].Pos);
            Assert.Equal(start, path[^1].Pos);
            Assert.DoesNotContain(path, g => g.Model.Wall);
            // Each adjacent pair costs 14 when both coordinates change and 10 when only one does.
            return path.Zip(path.Skip(1), (a, b) => a.Pos.x != b.Pos.x && a.Pos.y != b.Pos.y ? 14 : 10).Sum();
        }

        [Fact]
        public void PathFinderFindsShortestPathAroundWall()
        {
            // 116 matches four diagonals to (4, 4), two straight steps to (6, 4) and four steps
            // down to (6, 0): 56 + 20 + 40. Cutting diagonally past the wall's corner at (5, 3)
            // would bring the cost to 110, so the expected total shows that such cuts are not
            // taken.
            Assert.Equal(116, PathCost(PathFinder.EnumFinderType.eAStar_8_NotSideObstacle, 5, 0, 3, new MapGridPos(0, 0), new MapGridPos(6, 0)));
            // With four directions the wall at x = 3, rows 1 to 5, is passed along row 0: one step
            // down, six right and three up make ten steps, 100; going round the top would take
            // fourteen steps, 140.
            Assert.Equal(100, PathCost(PathFinder.EnumFinderType.eAStar_4, 3, 1, 5, new MapGridPos(0, 1), new MapGridPos(6, 3)));
        }

        private static ISteer Steer(IBehaviour behaviour, IKinematicCharacter character)
        {
            // Assigns the character, then asks for one steer over 0.1 seconds.
            behaviour.Character = character;
            return behaviour.GetSteer(0.1f);
        }

        private static V3 Push(IBehaviour behaviour, IKinematicCharacter character) => Steer(behaviour, character).Acceleration;

        [Fact]
        public void SeekFleeArriveAndCustomSteerTowardOrAwayFromTarget()
        {
            var target = new Kinematic { Position = new V3(100, 0, 0) };
            var character = new KinematicCharacter { MaxSpeed = 10 };
            Assert.Equal(new V3(100, 0, 0), Push(new Seek { Target = target }, character));
            // Flee pushes directly away from the target, with the same size of acceleration that
            // Seek gives toward it.
            Assert.Equal(new V3(-100, 0, 0), Push(new Flee { Target = target }, character));
            // Far outside the slow radius, Arrive pushes as hard as Seek.
            Assert.Equal(new V3(100, 0, 0), Push(new Arrive { Target = target }, character));
            // Inside SlowRadius the wanted speed shrinks with the distance: 10 * 50 / 75.
            Assert.Equal(10f * 50 / 75 / 0.1f, Push(new Arrive { Target = target }, new KinematicCharacter { MaxSpeed = 10, Position = new V3(50, 0, 0) }).X, 3);
            // At 0.5 from the target the character is close enough that Arrive asks for no
            // acceleration.
            Assert.Equal(V3.Zero, Push(new Arrive { Target = target }, new KinematicCharacter { MaxSpeed = 10, Position = new V3(99.5f, 0, 0) }));
            // Custom steers along its Direction; with no Direction and a velocity of 5 along x, it
            // pushes back against that velocity.
            Assert.Equal(new V3(0, 50, 0), Push(new Custom { Direction = new V3(0, 2, 0) }, character));
            Assert.Equal(new V3(-25, 0, 0), Push(new Custom(), new KinematicCharacter { Velocity = new V3(5, 0, 0) }));
        }

        [Fact]
        public void AlignFaceAndLookFrontTurnTowardTarget()
        {
            // Heading 0, moving up (90): every turn is capped at MaxAngularAcceleration 100; the sign is the way round.
            var character = new KinematicCharacter { Velocity = new V3(0, 5, 0) };
            Assert.Equal(100, Steer(new Align { Target = new Kinematic { Rotation = 90 } }, character).AngularAcceleration);
            Assert.Equal(-100, Steer(new Align { Target = new Kinematic { Rotation = 350 } }, character).AngularAcceleration);
            // A gap of 0.05 degrees is small enough that no turn is asked for.
            Assert.Equal(0, Steer(new Align { Target = new Kinematic { Rotation = 0.05f } }, character).AngularAcceleration);
            // A target straight below lies at -90, so Face turns the negative way.
            Assert.Equal(-100, Steer(new Face { Target = new Kinematic { Position = new V3(0, -10, 0) } }, character).AngularAcceleration);
            Assert.Equal(100, Steer(new LookFront(), character).AngularAcceleration);
        }

        [Fact]
        public void KinematicCharacterMovesUnderSpeedClamp()
        {
            var view = new GameObject("view").AddComponent<MonoKinematicView>();
            var character = new KinematicCharacter { MaxSpeed = 5, View = view };
            // Assigning Character attaches this Seek to the character; nothing else keeps the
            // object, yet the update below steers with it.
            new Seek { Target = new Kinematic { Position = new V3(100, 0, 0) }, Character = character };
            character.Update(1);
            // One 1-second update clamps the velocity to MaxSpeed 5, all of it gained in this
            // update, and moves the view to x = 5.
            Assert.Equal(new V3(5, 0, 0), character.Velocity);
            Assert.Equal(new V3(5, 0, 0), character.deltaVelocity);
            Assert.Equal(new UnityEngine.Vector3(5, 0, 0), view.transform.position);
            Object.Destroy(view.gameObject);
        }

        [Fact]
        public void MonoSeekMovesItsObjectTowardTarget()
        {
            var seek = new GameObject("ship").AddComponent<MonoSeekBehaviour>();
            // Raising both limits lets the object pass y = 5 well within the 2 seconds allowed,
            // and x must stay 0 because the target lies straight up.
            seek.GetComponent<MonoKinematic>().maxSpeed = 1000;
            seek.maxAcceleration = 1000;
            seek.Target = new Kinematic { Position = new V3(0, 10, 0) };
            Assert.True(World.Until(() => seek.transform.position.y > 5, 2));
            Assert.Equal(0, seek.transform.position.x);
            Object.Destroy(seek.gameObject);
        }

        [Fact]
        public void CameraDragMovesAgainstTheDragWithinTheMap()
        {
            var drag = new GameObject("camera").AddComponent<CameraDrag>();
            drag.ResetLimitDragSize(Vector2.zero, Quaternion.identity);
            // The camera moves opposite to the drag, so a drag of (100, 50) gives (-100, -50).
            drag.DoDrag(new Vector2(100, 50));
            Assert.Equal(new UnityEngine.Vector3(-100, -50, 0), drag.transform.position);
            // Half the 3420 map less half the 1080x1920 screen: x stops at 1170.
            drag.DoDrag(new Vector2(-5000, 0));
            Assert.Equal(1170, drag.transform.position.x);
            Object.Destroy(drag.gameObject);
        }

        [Fact]
        public void DictionariesKeepBothWaysAndBothKeys()
        {
            var kv = new KVDictionary<string, int>();
            // Two keys may share the value 1. Giving "a" a new value and removing "b" leaves
            // nothing under 1, and removing by value 2 then removes "a".
            kv.Add("a", 1);
            kv.Add("b", 1);
            Assert.True(kv.TryGetKeys(1, out var keys));
            Assert.Equal(new[] { "a", "b" }, keys.OrderBy(k => k));
            kv["a"] = 2;
            kv.Remove("b");
            Assert.False(kv.TryGetKeys(1, out _));
            Assert.True(kv.TryGetKeys(2, out keys) && keys.Single() == "a");
            Assert.True(kv.Remove(2) && !kv.ContainsKey("a"));

            var multi = new MultiDictionary<int, string, int>();
            // Outer key 1 holds inner keys "x" and "y"; removing both inner keys removes outer key
            // 1 as well.
            multi.Add(1, "x", 10);
            multi.Add(1, "y", 20);
            Assert.True(multi.TryGetValue(1, "y", out int value) && value == 20);
            Assert.True(multi.ContainValue(1, "x", 10));
            Assert.False(multi.ContainValue(1, "x", 20));
            Assert.True(multi.Remove(1, "x") && multi.Remove(1, "y"));
            Assert.False(multi.Dictionary.ContainsKey(1));
        }

        [Fact]
        public void WaitForAnimatorStateInfoSeesTheStateChange()
        {
            var animator = new GameObject("animator").AddComponent<Animator>();
            // With the state half done and the animation enabled, neither wait may finish over two
            // frames.
            animator.StateNormalizedTime = 0.5f;
            var state = new AnimationState { enabled = true };
            var coroutine = new RENRINO.Unity.Project.Coroutine.Coroutine();
            bool animatorDone = false, stateDone = false;
            coroutine.ToPromise(new WaitForAnimatorStateInfo(animator)).Then(() => animatorDone = true);
            coroutine.ToPromise(new WaitForAnimationState(state)).Then(() => stateDone = true);
            EngineLoop.Step();
            EngineLoop.Step();
            Assert.False(animatorDone || stateDone);
            // Finishing the state and disabling the animation must resolve both promises.
            animator.StateNormalizedTime = 1;
            state.enabled = false;
            Assert.True(World.Until(() => animatorDone && stateDone, 1));
            Object.Destroy(animator.gameObject);
        }

        [Fact]
        public void RandomRangePicksAnElementOfTheArray()
        {
            var array = new[] { 3, 5, 7 };
            // Thirty draws, each of which must be one of the array's elements.
            Assert.All(Enumerable.Range(0, 30), _ => Assert.Contains(RENRINO.Core.Util.Util.Random.Range(array), array));
        }
    }
}
