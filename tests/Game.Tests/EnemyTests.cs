/*
 * Runs enemy behaviour-tree tasks and components frame by frame and checks where agents go, which
 * way they face, how timers run in scaled time, and how pooled objects come and go. Each test
 * builds its scene inside Engine.Build, advances it with Step or StepSeconds, and then reads
 * transforms, components and the tree's shared variables. Enemy gives every tree a NavMeshAgent, a
 * TransformFlip and the shared "facingRight" and "self" variables, which tasks bind to through
 * Facing and Self. Mark is placed after the task under test and records where the enemy stood each
 * time the tree reached it.
 */
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tasks.GolemRage.UnityCharacterController;
using Stubs;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class EnemyTests : EngineTest
{
	/// <summary>Stands for the tree's next node: records where the enemy is when it is reached.</summary>
	class Mark : BehaviorDesigner.Runtime.Tasks.Action
	{
		public readonly List<Vector3> Reached = new List<Vector3>();
		/// <summary>
		/// Left false, the mark succeeds at once and the tree goes on; true keeps the tree held on
		/// it so later checks see a settled state.
		/// </summary>
		public bool Hold;
		public override void OnStart() { Reached.Add(transform.position); }
		public override TaskStatus OnUpdate() { return Hold ? TaskStatus.Running : TaskStatus.Success; }
	}

	static GameObject At(float x, float y, float z, string name = "point")
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// Templates are created inactive, so they take no part in the scene while copies are made from
	/// them.
	/// </summary>
	static GameObject Prefab(string name) { GameObject go = new GameObject(name); go.SetActive(false); return go; }

	/// <summary>An enemy: agent, flip script, a tree with "facingRight", "self" and the tasks.</summary>
	static BehaviorTree Enemy(float x, params Task[] tasks)
	{
		GameObject go = At(x, 0, 0, "enemy");
		go.AddComponent<NavMeshAgent>();
		go.AddComponent<TransformFlip>();
		BehaviorTree tree = go.AddComponent<BehaviorTree>();
		// Tasks bind to these two variables through Facing and Self.
		tree.SetVariableValue("facingRight", true);
		tree.SetVariableValue("self", go);
		Add(tree, tasks);
		return tree;
	}

	static void Add(BehaviorTree tree, params Task[] tasks) { foreach (Task task in tasks) tree.AddTask(task); }

	/// <summary>
	/// A SharedVariable that carries only a name; the tree binds it to its own variable of that
	/// name, which Var later reads back.
	/// </summary>
	static T Named<T>(string name) where T : SharedVariable, new() { return new T { Name = name }; }
	static SharedBool Facing() { return Named<SharedBool>("facingRight"); }
	static SharedGameObject Self() { return Named<SharedGameObject>("self"); }
	static object Var(BehaviorTree tree, string name) { return tree.GetVariable(name).GetValue(); }

	/// <summary>
	/// FindObjectsOfType skips inactive objects, so a copy sent back to its pool is not found and
	/// Active returns null.
	/// </summary>
	static Transform Active(string name) { return System.Array.Find(Object.FindObjectsOfType<Transform>(), t => t.name == name); }
	/// <summary>
	/// Compares the distance between the points, not each axis; the default 0.21 is the room
	/// allowed around a single arrival.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.21f) { Assert.InRange(Vector3.Distance(expected, actual), 0f, tolerance); }

	[Fact]
	public void MoveTasksWalkTheAgentToEachDestinationAndSucceedOnArrival()
	{
		Mark mark = new Mark();
		BehaviorTree tree = null;
		Engine.Build(() =>
		{
			GameObject a = At(-4, 0, 0), b = At(-4, 0, 3), c = At(10, 0, 0), d = At(8, 0, 0);
			tree = Enemy(0);
			Add(tree, new MoveToDestination { destinationObject = a, flipScriptObj = Self(), facingRight = Facing() }, mark,
				new MoveToDestinationInterval { destinationObject = b, refreshInterval = 10f }, mark,
				// Offset tasks go by c - d = (2,0,0) from where the agent stands.
				new MoveToOffsetDestination { destinationObject = c, offsetToDestination = d, refreshDestinationInterval = 10f, successOnArrived = true, flipScriptObj = Self(), facingRight = Facing() }, mark,
				new MoveToOffsetDestinationInterval { destinationObject = c, offsetToDestination = d, refreshInterval = 10f }, mark,
				// Charges 2 past the target on x.
				new ChargeToDestination { destinationVector = new Vector3(6, 0, 3), additionalDistance = 2f, acceleration = 40f }, mark,
				// Measured from the agent itself, refreshed every tick: it goes to a and succeeds there.
				new MoveToOffsetDestination { destinationObject = a, offsetToDestination = Self(), successOnArrived = true, flipScriptObj = Self(), facingRight = Facing() }, mark,
				new SetNavMeshAgentEnabled { navMeshAgentObj = tree.gameObject, enabled = false });
		});
		// Destination a at x -4 lies left of the enemy at x 0, so after 0.3 s nothing is reached
		// yet but the flip script has already turned it left (scale x -1).
		Engine.StepSeconds(0.3f);
		Assert.Empty(mark.Reached);
		Assert.Equal(-1f, tree.transform.localScale.x);
		Engine.StepSeconds(9f);

		Assert.Equal(6, mark.Reached.Count);
		Near(new Vector3(-4, 0, 0), mark.Reached[0]);
		Near(new Vector3(-4, 0, 3), mark.Reached[1]);
		// From the stop at (-4,0,3) the offset (2,0,0) gives (-2,0,3); each offset leg starts from
		// where the agent actually stopped, so errors add and the tolerance grows by 0.21 per leg.
		Near(new Vector3(-2, 0, 3), mark.Reached[2], 0.42f);
		// (-2,0,3) plus (2,0,0) gives (0,0,3).
		Near(new Vector3(0, 0, 3), mark.Reached[3], 0.63f);
		// The charge target (6,0,3) plus 2 on x gives (8,0,3).
		Near(new Vector3(8, 0, 3), mark.Reached[4], 0.3f);
		Near(new Vector3(-4, 0, 0), mark.Reached[5]);
		Assert.False(tree.GetComponent<NavMeshAgent>().enabled);
	}

	[Fact]
	public void IntervalMoveLeadsATargetComingAtItAndEndsOnIntervalOrArrival()
	{
		Mark mark = new Mark();
		Rigidbody golem = null;
		BehaviorTree tree = null;
		Engine.Build(() =>
		{
			golem = At(0, 0, 0, "golem").AddComponent<Rigidbody>();
			golem.isKinematic = true;
			golem.velocity = new Vector3(1.6f, 0, 1.2f);
			tree = Enemy(10, new MoveToDestinationInterval { destinationObject = golem.gameObject, refreshInterval = 0.5f, anticipateDestination = true }, mark);
		});
		NavMeshAgent agent = tree.GetComponent<NavMeshAgent>();
		Engine.Step();
		// The task's own example: the golem's path reaches x 10 at (10,0,7.5); the agent runs through (5,0,3.75) and on.
		Near(new Vector3(-1.25f, 0, 8.4375f), agent.destination, 0.001f);
		// (6,0,3) lies 5 units from the start along (-0.8,0,0.6), the direction to (5,0,3.75); the
		// mark is reached when the 0.5 s interval ends, far short of the destination.
		Engine.StepSeconds(0.5f);
		Assert.Single(mark.Reached);
		Near(new Vector3(6, 0, 3), mark.Reached[0], 0.1f);

		// Now the golem heads away from the agent, and the expected destination is the origin
		// where the golem stands, with no lead.
		golem.velocity = new Vector3(-2, 0, 0);
		Engine.StepSeconds(1f);
		Assert.Equal(Vector3.zero, agent.destination);
		Engine.StepSeconds(0.3f);
		// The last mark is the arrival at the origin, ending the task on arrival.
		Near(Vector3.zero, mark.Reached[mark.Reached.Count - 1]);
	}

	[Fact]
	public void FacingTasksTurnOnceAndKeepTheirFacingVariable()
	{
		GameObject golem = null, body = null;
		BehaviorTree tree = null;
		Engine.Build(() =>
		{
			golem = At(-5, 0, 0, "golem");
			body = At(0, 0, 0, "body");
			tree = Enemy(0);
			tree.SetVariableValue("bodyFacingRight", false);
			tree.GetComponent<NavMeshAgent>().SetDestination(new Vector3(3, 0, 0));
			Add(tree, new FaceTarget2D { bodyGameObject = tree.gameObject, targetToLookAt = golem, flipScriptObj = Self(), facingRight = Facing() },
				new FaceDestination2D { bodyGameObject = body, navMeshAgent = tree.GetComponent<NavMeshAgent>(), facingRight = Named<SharedBool>("bodyFacingRight") });
		});
		// The tree runs every frame: a turn happens once, not back and forth.
		Engine.Step(3);
		// The golem at x -5 is left of the enemy at 0, so the enemy flips once: scale -1 and
		// facingRight false.
		Assert.Equal(-1f, tree.transform.localScale.x);
		Assert.False((bool)Var(tree, "facingRight"));
		// bodyFacingRight starts false while the body's scale x is 1; the destination (3,0,0) lies
		// to its right, so one turn flips the scale to -1 and sets the variable true.
		Assert.Equal(-1f, body.transform.localScale.x);
		Assert.True((bool)Var(tree, "bodyFacingRight"));

		// With the golem moved to x 5, the enemy turns back once.
		golem.transform.position = new Vector3(5, 0, 0);
		Engine.Step(3);
		Assert.True(tree.transform.localScale.x == 1f && (bool)Var(tree, "facingRight"));
	}

	[Fact]
	public void TimerTasksCountDownInScaledTime()
	{
		Mark mark = new Mark { Hold = true };
		BehaviorTree tree = null;
		Engine.Build(() =>
		{
			tree = Enemy(0, new Reload { reloading = Named<SharedBool>("reloading"), reloadTime = 1f },
				new AsyncTimeCountdownToZero { floatVariable = Named<SharedFloat>("asyncTimer") },
				new CountdownToZero { floatVariable = Named<SharedFloat>("timer") },
				new PartialWait { totalWait = Named<SharedFloat>("totalWait"), partialWait = 1f }, mark);
			tree.SetVariableValue("reloading", false);
			tree.SetVariableValue("asyncTimer", 1f);
			tree.SetVariableValue("timer", 1f);
			tree.SetVariableValue("totalWait", 3f);
		});
		// At time scale 0.5, 1.9 real seconds are 0.95 scaled: the 1 s reload is still on and both
		// 1 s timers have about 0.05 left.
		Time.timeScale = 0.5f;
		Engine.StepSeconds(1.9f);
		Assert.True((bool)Var(tree, "reloading"));
		Assert.InRange((float)Var(tree, "asyncTimer"), 0.01f, 0.1f);
		Assert.InRange((float)Var(tree, "timer"), 0.01f, 0.1f);

		// 2.1 real seconds are 1.05 scaled: the reload is over, both timers stop at exactly 0, and
		// the mark is not reached yet.
		Engine.StepSeconds(0.2f);
		Assert.Equal(new object[] { false, 0f, 0f, 0 }, new[] { Var(tree, "reloading"), Var(tree, "asyncTimer"), Var(tree, "timer"), mark.Reached.Count });

		// 4.2 real seconds in all are 2.1 scaled; the partial wait has taken 1 off the total of 3,
		// leaving about 2, and the mark is reached once.
		Engine.StepSeconds(2.1f);
		Assert.Single(mark.Reached);
		Assert.InRange((float)Var(tree, "totalWait"), 1.98f, 2f);
	}

	[Fact]
	public void SetterTasksChangeWhatTheyName()
	{
		// Layer 9 gets the name "Enemy" so that SetGameObjectLayer can find it by name; the test
		// then expects layer 9.
		LayerMask.SetLayerName(9, "Enemy");
		PhysicMaterial ice = new PhysicMaterial("ice");
		GameObject other = null, filter = null;
		BehaviorTree tree = null;
		Engine.Build(() =>
		{
			tree = Enemy(0);
			GameObject enemy = tree.gameObject, golem = At(-3, 0, 4, "golem");
			enemy.AddComponent<BoxCollider>();
			enemy.AddComponent<Rigidbody>();
			(other = At(0, 0, 0, "other")).AddComponent<Rigidbody>().useGravity = false;
			NavMeshAgent otherAgent = other.AddComponent<NavMeshAgent>(), agent = enemy.GetComponent<NavMeshAgent>();
			// The second agent starts stopped and not updating its position, so ResumeNavMeshAgent
			// has both to undo.
			otherAgent.isStopped = true;
			otherAgent.updatePosition = false;
			agent.SetDestination(new Vector3(9, 0, 0));
			(filter = new GameObject("filter")).AddComponent<ReactToAttackFilter>();
			Add(tree, new SetObstacleAvoidanceType { navMeshAgent = agent, obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance },
				new ResetDestination { navMeshAgentObj = enemy },
				new StopMoving { navMeshAgent = agent },
				new ResumeNavMeshAgent { navMeshAgent = otherAgent },
				new SetNavMeshAgentEnabled { navMeshAgentObj = enemy, enabled = false },
				new SetRigidbodyKinematic { rigidbodyObj = enemy, kinematic = true },
				new SetColliderMaterial { colliderObj = enemy, physMaterial = ice },
				new SetGameObjectLayer { obj = enemy, layer = "Enemy" },
				new SetReactToAttackFilter { reactToAttack = enemy.AddComponent<ReactToAttack>(), filterObj = filter },
				new StoreGameObjectPosition { obj = golem, targetVector = Named<SharedVector3>("golemPosition") },
				// Towards the golem: the enemy turns left, the body is pushed 5 that way.
				new AddImpulseForce { rigidbodyObj = other, force = new Vector3(5, 0, 0), facingRight = Facing(), flipScriptObj = Self(), moveInTargetDirection = true, currentTarget = golem },
				new Mark { Hold = true });
		});
		// One frame runs every task in turn, down to the held mark.
		Engine.Step();

		GameObject e = tree.gameObject;
		NavMeshAgent a = e.GetComponent<NavMeshAgent>(), o = other.GetComponent<NavMeshAgent>();
		Assert.Equal(ObstacleAvoidanceType.NoObstacleAvoidance, a.obstacleAvoidanceType);
		// The enemy's agent has no path after ResetDestination, and it is stopped, disabled and no
		// longer updates its position.
		Assert.True(!a.hasPath && a.isStopped && !a.enabled && !a.updatePosition);
		Assert.True(!o.isStopped && o.updatePosition && e.GetComponent<Rigidbody>().isKinematic);
		Assert.True(e.GetComponent<BoxCollider>().material == ice && e.layer == 9);
		Assert.Same(filter.GetComponent<ReactToAttackFilter>(), e.GetComponent<ReactToAttack>().filter);
		Assert.Equal(new Vector3(-3, 0, 4), Var(tree, "golemPosition"));
		// Seen from the origin, the golem lies along (-0.6,0,0.8); a push of size 5 that way gives
		// a velocity of (-3,0,4).
		Near(new Vector3(-3, 0, 4), other.GetComponent<Rigidbody>().velocity, 0.01f);
		// The golem at x -3 is left of the enemy, so the enemy flipped and facingRight is false.
		Assert.Equal(-1f, e.transform.localScale.x);
		Assert.False((bool)Var(tree, "facingRight"));
	}

	[Fact]
	public void SoundTasksPlayFromTheClipListAndTheBomberGoesAfterIt()
	{
		GameObject bomber = null;
		Engine.Build(() =>
		{
			bomber = At(0, 0, 0, "bomber");
			BehaviorTree tree = Enemy(0, new PlayRandomSound(), new PlaySuicideBomberSound { targetGameObject = bomber }, new Mark { Hold = true });
			bomber.transform.SetParent(tree.transform);
			foreach (GameObject go in new[] { tree.gameObject, bomber })
			{
				// With playOnAwake off, the only plays recorded in AudioSource.Played are the
				// tasks' own.
				go.AddComponent<AudioSource>().playOnAwake = false;
				go.AddComponent<AudioClipList>().audioClips.Add(AudioClip.Create(go.name, 0.5f));
			}
		});
		Engine.Step();
		// Each clip is named after its object, so Played lists the two tasks' plays in the order
		// they ran.
		Assert.Equal(new[] { "enemy", "bomber" }, AudioSource.Played);
		Assert.Null(bomber.transform.parent);
		Engine.StepSeconds(0.4f);
		// The comparison with null uses Unity's check for destroyed objects: the bomber is still
		// alive at 0.4 s and gone by 0.6 s, around the end of its 0.5 s clip.
		Assert.True(bomber != null);
		Engine.StepSeconds(0.2f);
		Assert.True(bomber == null);
	}

	[Fact]
	public void EnemyFacesThePlayerAndResetsToItsStartWithTheTreeRestarted()
	{
		Mark mark = new Mark { Hold = true };
		Player player = null;
		Enemy enemy = null;
		BehaviorTree tree = null;
		Engine.Build(() =>
		{
			player = At(-3, 0, 0, "golem").AddComponent<Player>();
			tree = Enemy(0, new MoveToDestination { destinationObject = At(6, 0, 0), flipScriptObj = Self(), facingRight = Facing(), lookAtDestination = false }, mark);
			// These values are given so that Reset has something to clear.
			tree.SetVariableValue("currentTarget", null);
			tree.SetVariableValue("remainingAttackReloadTime", 2f);
			tree.gameObject.AddComponent<NavMeshAgentAdvancedConfig>().updateRotation = false;
			// The detector and the Enemy are wired by hand to the tree, the flip script and each
			// other.
			TargetDetector detector = SetField(tree.gameObject.AddComponent<TargetDetector>(), "m_Ai", tree);
			enemy = SetField(tree.gameObject.AddComponent<Enemy>(), "m_Ai", tree);
			SetField(enemy, "m_FlipScript", tree.GetComponent<TransformFlip>());
			SetField(enemy, "m_TargetDetector", detector);
		});
		Engine.StepSeconds(1f);
		Assert.Single(mark.Reached);
		// The detector has taken the player as the current target.
		Assert.Same(player.gameObject, Var(tree, "currentTarget"));
		// NavMeshAgentAdvancedConfig turned the agent's rotation off.
		Assert.Equal(Quaternion.identity, tree.transform.rotation);

		Assert.True(enemy.IsFacingRight);
		// Both calls turn toward the player at x -3; the second does not turn the enemy back.
		enemy.FacePlayer();
		enemy.FacePlayer();
		Assert.False(enemy.IsFacingRight);
		Assert.Equal(-1f, tree.transform.localScale.x);

		// The player is moved far off so that it is not taken as target again after Reset.
		player.transform.position = new Vector3(-30, 0, 0);
		// Reset puts the enemy back at its start, clears the target and zeroes the reload time;
		// the tree then starts over, heads for x 6 again and reaches the mark a second time.
		enemy.Reset();
		Assert.Equal(Vector3.zero, tree.transform.position);
		Assert.Null(Var(tree, "currentTarget"));
		Assert.Equal(0f, Var(tree, "remainingAttackReloadTime"));
		Engine.Step(2);
		Assert.True(tree.transform.position.x > 0f);
		Engine.StepSeconds(1f);
		Assert.Equal(2, mark.Reached.Count);
		Assert.Null(Var(tree, "currentTarget"));
	}

	[Fact]
	public void ShootProjectileFliesItsPooledProjectileToTheGolemAndReusesItOnceBack()
	{
		GameObject prefab = Prefab("rock");
		Health golem = null;
		BehaviorTree tree = null;
		Engine.Build(() =>
		{
			(golem = At(-6, 0, 0, "golem").AddComponent<Health>()).gameObject.AddComponent<Player>();
			Projectile projectile = prefab.AddComponent<ProjectileAttack>().Projectile;
			projectile.speed = 10f;
			projectile.groundMarker = Prefab("marker");
			projectile.disappearDelay = 0.5f;
			tree = Enemy(0);
			GameObject muzzle = At(0, 1, 0, "muzzle");
			muzzle.transform.SetParent(tree.transform);
			// The tree shoots every frame it can.
			Add(tree, new ShootProjectile { shooterBody = Self(), targetToShoot = golem.gameObject, isFacingRight = Facing(), flipScriptObj = Self(), projectilePrefab = prefab, shootStartPositionTransform = muzzle.transform, projectileInstance = Named<SharedGameObject>("projectile") });
		});
		// Listeners go on the pool's first instance, given back for the tree to shoot.
		GameObject rock = Pools.GetFromPool(prefab);
		ProjectileAttack attack = rock.GetComponent<ProjectileAttack>();
		int starts = 0, impacts = 0;
		attack.onStartShoot.AddListener(() => starts++);
		attack.onImpact.AddListener(() => impacts++);
		// Sent back so the pool hands this same instance to the tree's first shot.
		Pools.Send(rock);

		Engine.Step();
		Assert.Same(rock, Var(tree, "projectile"));
		Assert.Equal(1, starts);
		// The tree is disabled after the first frame so that only one shot is fired.
		tree.enabled = false; // one shot
		// The copied ground marker stands where the shot will land, on the golem at (-6,0,0).
		Assert.Equal(new Vector3(-6, 0, 0), Active("marker(Clone)").position);
		Engine.StepSeconds(0.35f);
		// At 10 units a second the 6-unit shot takes 0.6 s; at 0.35 s it is part way, near x -3.5,
		// and higher than the muzzle's height of 1.
		Assert.InRange(rock.transform.position.x, -4f, -2f);
		Assert.True(rock.transform.position.y > 1f && impacts == 0);

		Engine.StepSeconds(0.45f);
		// By 0.8 s it has landed on the golem: one impact, health down to 35, and the marker gone
		// back to its pool.
		Assert.Equal(new Vector3(-6, 0, 0), rock.transform.position);
		Assert.True(impacts == 1 && golem.CurrentHealth == 35f);
		Assert.Null(Active("marker(Clone)"));

		// Back in the pool half a second after the impact, it is shot again.
		Engine.StepSeconds(0.5f);
		tree.enabled = true;
		Engine.Step();
		Assert.Same(rock, Var(tree, "projectile"));
		Assert.Equal(2, starts);
	}

	[Fact]
	public void ShootProjectileLeadsARunningGolemSoTheShotLandsOnIt()
	{
		GameObject prefab = Prefab("rock");
		Health golem = null;
		BehaviorTree tree = null;
		Engine.Build(() =>
		{
			golem = At(-6, 0, 0, "golem").AddComponent<Health>();
			golem.gameObject.AddComponent<Player>();
			Rigidbody body = golem.gameObject.AddComponent<Rigidbody>();
			body.useGravity = false;
			body.velocity = new Vector3(-2, 0, 0);
			prefab.AddComponent<ProjectileAttack>().Projectile.speed = 10f;
			tree = Enemy(0, new ShootProjectile { shooterBody = Self(), targetToShoot = Named<SharedGameObject>("target"), isFacingRight = Facing(), flipScriptObj = Self(), projectilePrefab = prefab, shootStartPositionTransform = At(0, 0, 0, "muzzle").transform, anticipateTargetMoves = true });
			// A post standing still is the first target.
			GameObject post = At(6, 0, 0, "post");
			post.AddComponent<Rigidbody>().isKinematic = true;
			tree.SetVariableValue("target", post);
		});
		// The first frame fires at the post, which stands still.
		Engine.Step();
		// Retargeted at the golem, which runs at -2 on x; the next shot aims ahead of it.
		tree.SetVariableValue("target", golem.gameObject);
		Engine.Step();
		tree.enabled = false; // one shot at the golem, led by its own velocity
		Engine.StepSeconds(1.2f);
		// Health at 35, the same as after the direct hit in the previous test, shows that the led
		// shot landed on the moving golem.
		Assert.Equal(35f, golem.CurrentHealth);
	}

	[Fact]
	public void PooledEffectsGoBackToTheirPoolsAndSpawnersSpawn()
	{
		GameObject parent = null;
		ParticleSystemPlayer fx = null;
		SpawnPoolObjects spawner = null;
		Engine.Build(() =>
		{
			GameObject spark = Prefab("spark"), smoke = Prefab("smoke");
			spark.transform.localPosition = new Vector3(0, 1, 0);
			spark.AddComponent<Effect>().duration = 0.5f;
			fx = SetField(At(1, 0, 0, "fx").AddComponent<ParticleSystemPlayer>(), "fxPrefab", smoke.AddComponent<ParticleSystem>());
			smoke.GetComponent<ParticleSystem>().duration = 1f;
			spawner = SetField(At(2, 0, 0, "spawner").AddComponent<SpawnPoolObjects>(), "poolObjects", new[] { spark });
			SetField(spawner, "targetParent", At(2, 0, 0, "sparks").transform);
			parent = At(5, 0, 0, "parent");
			SpawnOnAwake onAwake = SetField(new GameObject("onAwake").AddComponent<SpawnOnAwake>(), "targetParent", parent.transform);
			SetField(onAwake, "objects", new[] { At(3, 3, 3, "guard") });
		});
		Transform spawned = Active("spark(Clone)");
		// The spark's local (0,1,0) under the "sparks" parent at (2,0,0) gives (2,1,0).
		Assert.Equal(new Vector3(2, 1, 0), spawned.position);
		// SpawnOnAwake put the guard under parent at the parent's position (5,0,0), not at its own
		// (3,3,3).
		Assert.Equal(new Vector3(5, 0, 0), parent.transform.GetChild(0).position);
		fx.Play();
		Transform smoke = Active("smoke(Clone)");
		Assert.Equal(new Vector3(1, 0, 0), smoke.position);
		Assert.True(smoke.GetComponent<ParticleSystem>().isPlaying);

		// At 0.55 s the spark's 0.5 s effect is back in its pool while the 1 s smoke still plays;
		// by 1.05 s the smoke is back too.
		Engine.StepSeconds(0.55f);
		Assert.True(!spawned.gameObject.activeSelf && smoke.gameObject.activeSelf);
		Engine.StepSeconds(0.5f);
		Assert.False(smoke.gameObject.activeSelf);
		spawner.Spawn();
		fx.Play();
		// The pool hands back the same spark instance.
		Assert.Same(spawned, Active("spark(Clone)"));
		Assert.Equal(new Vector3(2, 1, 0), spawned.position); // back under its parent where it was
		Engine.StepSeconds(0.5f);
		fx.StopAll();
		fx.Play(); // the same copy again: the stopped play's wait no longer sends it back
		Engine.StepSeconds(0.6f);
		Assert.True(smoke.gameObject.activeSelf);
		for (int i = 0; i < 21; i++) fx.Play(); // no cap: a new instance whenever none is free
		// Disabling the player sends the copies it is playing back to the pool.
		fx.enabled = false;
		Assert.False(smoke.gameObject.activeSelf);
	}

	[Fact]
	public void SpellTasksSpawnAndTheFireRainRainsItsWavesThenGoesBackToItsPool()
	{
		Health golem = null;
		Transform spot = null;
		Engine.Build(() =>
		{
			(spot = At(4, 0, -2, "spot").transform).rotation = Quaternion.Euler(0, 90, 0);
			golem = At(0, 0, 3, "golem").AddComponent<Health>();
			golem.gameObject.AddComponent<Player>();
			GameObject prefab = Prefab("rain");
			FireRain rain = prefab.AddComponent<FireRain>();
			rain.fireballPrefab = Prefab("fireball");
			rain.sparkEffect = Prefab("spark").AddComponent<Effect>();
			rain.areaOfEffect = 0.5f;
			rain.fireballFallSpeed = 10f;
			rain.fireballsPerWave = 3;
			// Turned to the golem, the rain's far side is over it.
			(rain.lookAtTargetDirection = At(3, 0, 0, "aim").transform).SetParent(prefab.transform);
			(rain.startFallTransform = At(3, 5, 0, "sky").transform).SetParent(prefab.transform);
			rain.fireballDestroyFXPlayer = prefab.AddComponent<ParticleSystemPlayer>();
			rain.waves = new[] { prefab.AddComponent<FireRainWave>(), prefab.AddComponent<FireRainWave>() };
			Enemy(0, new SpawnFireRain { castOrigin = Self(), target = golem.gameObject, fireRainPrefab = prefab },
				new SpawnTimeGlyph { objectToSpawn = Prefab("glyph"), spawnPosition = new Vector3(2, 3, 1), offsetX = 1.5f },
				new ShowCaptureQuakeFX { fxPrefab = Prefab("quake"), destinationTransform = spot }, new Mark { Hold = true });
		});
		Engine.Step();
		// The glyph goes to spawnPosition shifted 1.5 on x, giving x 3.5, at height 0.1 in place
		// of the given 3.
		Assert.Equal(new Vector3(3.5f, 0.1f, 1), Active("glyph(Clone)").position);
		Assert.Equal(spot.position, Active("quake(Clone)").position);
		Assert.Equal(spot.rotation, Active("quake(Clone)").rotation);
		FireRain spawned = Object.FindObjectOfType<FireRain>();
		Assert.True(spawned.IsPlaying);
		// The rain spawns at the caster's origin, turned so that its aim child (3,0,0) points at
		// the golem at (0,0,3); that 90° turn takes the sky child (3,5,0) to (0,5,3), above the
		// golem.
		Near(new Vector3(0, 5, 3), spawned.startFallTransform.position, 0.001f);
		Engine.StepSeconds(1f);
		Assert.Equal(25f, golem.CurrentHealth);
		Assert.True(spawned.gameObject.activeSelf);
		golem.AddAmount(-20f); // the second wave's first fireball kills the golem; the others no longer burn it
		Engine.StepSeconds(1.5f);
		Assert.Equal(0f, golem.CurrentHealth);
		Assert.Equal(4, DataManager.GetStatsData().Burned);
		// After its waves the rain goes back to its pool.
		Assert.False(spawned.gameObject.activeSelf);
	}

	static GameObject Area()
	{
		GameObject area = At(20, 0, 0, "area");
		area.AddComponent<BoxCollider>().size = new Vector3(4, 2, 4);
		area.AddComponent<Rigidbody>().isKinematic = true;
		area.AddComponent<MageSoinBoostArea>().additionalDuration = 1f;
		return area;
	}

	/// <summary>
	/// Boosted, the reload becomes newAttackReloadTime 1, damage is 2 × factor 3 = 6, moveSpeed and
	/// acceleration read 6 and 30, and the effect is shown; otherwise the base values set in the
	/// test hold.
	/// </summary>
	static void AssertBoost(MageSoinBoostAreaHandler h, bool boosted)
	{
		Assert.Equal(boosted ? new object[] { 6f, 1f, 6f, 30f, true } : new object[] { 4f, 3f, 2f, 8f, false },
			new[] { Var(h.behaviorTree, "moveSpeed"), Var(h.behaviorTree, "attackReloadTime"), Var(h.behaviorTree, "damage"), h.navMeshAgent.acceleration, h.effectObj.activeSelf });
	}

	[Fact]
	public void BoostAreasBoostTheTreeOnceAndRestoreItAfterTheLastIsLeft()
	{
		GameObject area1 = null, area2 = null;
		MageSoinBoostAreaHandler handler = null;
		Engine.Build(() =>
		{
			BehaviorTree tree = Enemy(0);
			tree.SetVariableValue("moveSpeed", 4f);
			tree.SetVariableValue("attackReloadTime", 3f);
			tree.SetVariableValue("damage", 2f);
			// The enemy's child sensor tells the handler of the areas it touches.
			GameObject sensor = At(0, 0, 0, "sensor");
			sensor.transform.SetParent(tree.transform);
			sensor.AddComponent<SphereCollider>().isTrigger = true;
			handler = tree.gameObject.AddComponent<MageSoinBoostAreaHandler>();
			handler.navMeshAgent = tree.GetComponent<NavMeshAgent>();
			handler.behaviorTree = tree;
			(handler.effectObj = Prefab("boostFX")).transform.SetParent(tree.transform);
			handler.newAttackReloadTime = 1f;
			handler.colliderNotifier = sensor.AddComponent<ColliderNotifier>();
			handler.otherBoostFactors.Add(new MageSoinBoostAreaHandler.BoostFactor { variableName = "damage", factor = 3f });
			area1 = Area();
			area2 = Area();
		});
		// Both areas start at x 20, out of the sensor's reach.
		Engine.Step();
		AssertBoost(handler, false);
		// Entered and left while the enemy is inactive: the boost never started, so nothing is restored.
		handler.gameObject.SetActive(false);
		handler.OnTriggerEnter(area1.GetComponent<Collider>());
		handler.OnTriggerExit(area1.GetComponent<Collider>());
		handler.gameObject.SetActive(true);
		AssertBoost(handler, false);
		// Both areas are moved onto the enemy, yet the boost is applied only once (damage 6, not
		// 18).
		area1.transform.position = area2.transform.position = Vector3.zero;
		Engine.Step(2);
		AssertBoost(handler, true);

		area1.transform.position = new Vector3(20, 0, 0);
		// An area turned off while inside counts as left; the boost lasts its additional duration.
		area2.SetActive(false);
		// Half a second into the 1 s additional duration, the boost still holds.
		Engine.StepSeconds(0.5f);
		AssertBoost(handler, true);
		// Entering again during that time keeps the boost.
		area1.transform.position = Vector3.zero;
		Engine.StepSeconds(1f);
		AssertBoost(handler, true);
		area1.transform.position = new Vector3(20, 0, 0);
		// Left again, and 1.1 s later the extra second is over and the base values are back.
		Engine.StepSeconds(1.1f);
		AssertBoost(handler, false);
		// An area destroyed while inside, as an expiring spell area is, ends the boost at once.
		area1.transform.position = Vector3.zero;
		Engine.Step(2);
		AssertBoost(handler, true);
		Object.Destroy(area1);
		Engine.Step(2);
		AssertBoost(handler, false);
	}

	[Fact]
	public void RequestBubbleShowsItsTypesBubbleOverTheEnemyForAWhile()
	{
		GameObject bubble = null;
		Engine.Build(() =>
		{
			BubbleManager manager = new GameObject("bubbles").AddComponent<BubbleManager>();
			bubble = new GameObject("defaultBubble");
			new GameObject("text").AddComponent<Text>().transform.SetParent(bubble.transform);
			SetField(manager, "m_Bubbles", new[] { bubble });
			BubbleItem item = ScriptableObject.CreateInstance<BubbleItem>();
			item.textKey = "ouch";
			Enemy(2, new RequestBubble { entity = Self(), bubbleItem = item, bubbleOffset = new Vector3(0, 2, 0), enemyType = BubbleEnemyType.Default, delay = 0.5f }, new Mark { Hold = true });
		});
		// Before the 0.5 s delay the bubble stays hidden.
		Engine.StepSeconds(0.45f);
		Assert.False(bubble.activeSelf);
		Engine.StepSeconds(0.1f);
		// The enemy at (2,0,0) plus the offset (0,2,0).
		Assert.Equal(new Vector3(2, 2, 0), bubble.transform.position);
		Assert.Equal("ouch", bubble.GetComponentInChildren<Text>().text);
		// Two seconds later the bubble is hidden again.
		Engine.StepSeconds(2f);
		Assert.False(bubble.activeSelf);
	}

	[Fact]
	public void RenfortsDisplayerFillsTowardsTheNextZoneAndHidesAfterTheLast()
	{
		Slider bar = null;
		GameObject zone = Prefab("zone"), handle = null;
		Engine.Build(() =>
		{
			TriggerZoneManager manager = SetField(new GameObject("zones").AddComponent<TriggerZoneManager>(), "m_Zones", new[] { zone });
			SetField(manager, "m_Delay", 4f);
			bar = new GameObject("renforts").AddComponent<Slider>();
			(handle = new GameObject("handle")).transform.SetParent(bar.transform);
			RenfortsDisplayer displayer = bar.gameObject.AddComponent<RenfortsDisplayer>();
			displayer.handle = handle;
			displayer.triggerZoneManager = manager;
			(displayer.playerProgression = new GameObject("progression").AddComponent<Slider>()).value = 0.5f;
		});
		// With the progression slider at 0.5: half of the 4 s delay, times the half of the level
		// left, gives 0.5 × 0.5 = 0.25.
		Engine.StepSeconds(2f);
		// Half of the wait, scaled by what is left of the level.
		Assert.InRange(bar.value, 0.24f, 0.26f);
		Assert.True(handle.activeSelf && !zone.activeSelf);
		// At 4.05 s the delay has run out: the only zone is turned on, and since it was the last,
		// the bar hides.
		Engine.StepSeconds(2.05f);
		Assert.True(zone.activeSelf && !bar.gameObject.activeSelf);
	}

	[Fact]
	public void RemoteShadowControlShiftsTheShadowUnderItsCaster()
	{
		ShadowBehavior shadow = null;
		Engine.Build(() =>
		{
			GameObject caster = At(3, 2, 1, "caster");
			(shadow = At(0, 0.05f, 0, "shadow").AddComponent<ShadowBehavior>()).caster = caster.transform;
			RemoteShadowControl control = caster.AddComponent<RemoteShadowControl>();
			control.m_RemoteShadow = shadow;
			control.m_OffsetX = -0.5f;
		});
		// The shadow takes the caster's x plus m_OffsetX (3 - 0.5 = 2.5) and its z of 1, and keeps
		// its own height of 0.05.
		Engine.Step();
		Assert.Equal(new Vector3(2.5f, 0.05f, 1), shadow.transform.position);
	}
}
