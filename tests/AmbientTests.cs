using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class AmbientTests
{
    [Fact]
    public void BeeFliesItsPathTurningTowardItsHeading()
    {
        Scene scene = new Scene();
        iTweenPath path = scene.Add<iTweenPath>("Path");
        path.pathName = "Bee";
        path.nodes = new List<Vector3> { new Vector3(0f, 0f, 5f), new Vector3(10f, 0f, 5f), new Vector3(10f, 10f, 5f) };
        Transform bee = scene.Add<BeePath>("Bee").transform;
        scene.Start();
        scene.Run(6f);
        Assert.InRange(bee.position.x, 4.7f, 5f);
        Assert.True(Vector3.Angle(bee.forward, Vector3.right) < 1f);
        scene.Run(6.6f);
        Assert.InRange(Vector3.Angle(bee.forward, Vector3.up), 20f, 80f);
        scene.Run(6f);
        Assert.True(Vector3.Angle(bee.forward, Vector3.up) < 1f);
        scene.Run(7f);
        Assert.Equal(new Vector3(10f, 10f, 5f), bee.position);
    }

    static Rigidbody[] Dice()
    {
        return Object.FindObjectsOfType<Rigidbody>().Where(body => body.name == "Die(Clone)").ToArray();
    }

    [Fact]
    public void DiceAreThrownOnRecoverAndReplacedAfterTheWait()
    {
        Scene scene = new Scene();
        GameObject die = new GameObject("Die");
        die.AddComponent<Rigidbody>().useGravity = false;
        Animator animator = scene.Add<Animator>("Thrower");
        DiceThrowControl control = animator.gameObject.AddComponent<DiceThrowControl>();
        control.die = die;
        control.wrist = scene.Add("Wrist", animator.transform, new Vector3(0f, 1f, 0f)).transform;
        scene.Start();
        Assert.True(animator.GetBool("Throw"));
        scene.Run(0.5f);
        Assert.Empty(Dice());
        animator.Play("DiceRecover");
        scene.Run(0.05f);
        animator.Play("Idle");
        Rigidbody[] first = Dice();
        Assert.Equal(2, first.Length);
        Assert.True(Vector3.Distance(first[0].transform.position, control.wrist.position) < 0.01f);
        Assert.True(first[1].velocity.z < first[0].velocity.z && first[0].velocity.z < 0f);
        Assert.False(animator.GetBool("Throw"));
        scene.Run(2.8f);
        Assert.Equal(first, Dice());
        scene.Run(0.5f);
        Assert.Empty(Dice());
        Assert.True(animator.GetBool("Throw"));
        animator.Play("DiceRecover");
        scene.Run(0.05f);
        Assert.Equal(2, Dice().Length);
    }

    [Fact]
    public void HeadEasesItsLookTowardTheCameraWhileThePlayerIsNear()
    {
        Scene scene = new Scene();
        PlayerRig rig = scene.Player(new Vector3(0f, 0f, 10f));
        Animator animator = scene.Add<Animator>("Statue");
        animator.gameObject.AddComponent<headLook>();
        scene.Start();
        scene.Run(1f);
        Assert.Equal(Vector3.zero, animator.lookAtPosition);
        rig.player.transform.position = new Vector3(0f, 0f, 2f);
        Vector3 target = rig.camera.transform.position + Vector3.up * 0.1f;
        scene.Run(0.1f);
        Assert.InRange(Vector3.Distance(animator.lookAtPosition, target), 1f, 1.8f);
        scene.Run(3f);
        Assert.True(Vector3.Distance(animator.lookAtPosition, target) < 0.01f);
        Assert.Equal(0.2f, animator.lookAtWeight);
    }
}
