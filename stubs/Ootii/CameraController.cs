// Stand-in for ootii's Camera Controller (com.ootii.Cameras, com.ootii.Messages): named motors that place the rig each frame; a spline motor flies a BezierSpline and then hands over to the next motor.
using System;
using System.Collections.Generic;
using BezierSolution;
using UnityEngine;
using UnityEngine.Events;

namespace com.ootii.Messages
{
    public interface IMessage
    {
    }
}

namespace com.ootii.Cameras
{
    using com.ootii.Messages;

    public class CameraMessage : IMessage
    {
        public CameraMotor Motor;
    }

    [Serializable]
    public class CameraMotor
    {
        public string Name;
        public Transform Anchor;

        public virtual void Activate()
        {
        }

        // Places the rig for this frame; true once the motor has run its course.
        public virtual bool Move(Transform rig)
        {
            return false;
        }
    }

    // Holds the rig at the anchor's position and rotation.
    [Serializable]
    public class FixedMotor : CameraMotor
    {
        public override bool Move(Transform rig)
        {
            rig.position = Anchor.position;
            rig.rotation = Anchor.rotation;
            return false;
        }
    }

    // Flies the rig along the BezierSpline on PathOwner in Duration seconds, looking at the anchor.
    [Serializable]
    public class SplineMotor : CameraMotor
    {
        public Transform PathOwner;
        public float Duration = 2f;
        // The motor that takes over at the end of the path; -1 keeps the rig at the end.
        public int ActivateMotorIndex = -1;
        private float elapsed;

        public override void Activate()
        {
            elapsed = 0f;
        }

        public override bool Move(Transform rig)
        {
            elapsed += Time.deltaTime;
            float t = Mathf.Min(1f, elapsed / Duration);
            rig.position = PathOwner.GetComponent<BezierSpline>().GetPoint(t);
            rig.LookAt(Anchor.position);
            return t >= 1f;
        }
    }

    // Runs the active motor on its own transform (the rig) in LateUpdate. Each motor that is left,
    // by ActivateMotor or at the end of a spline, is announced through MotorDeactivatedEvent.
    public class CameraController : MonoBehaviour
    {
        public List<CameraMotor> Motors = new List<CameraMotor>();
        public UnityEvent<IMessage> MotorDeactivatedEvent = new UnityEvent<IMessage>();
        public CameraMotor ActiveMotor;

        public CameraMotor GetMotor(string name)
        {
            return Motors.Find(m => m.Name == name);
        }

        public void ActivateMotor(int index)
        {
            ActivateMotor(Motors[index]);
        }

        public void ActivateMotor(CameraMotor motor)
        {
            var left = ActiveMotor;
            ActiveMotor = motor;
            motor.Activate();
            if (left != null && left != motor)
            {
                MotorDeactivatedEvent.Invoke(new CameraMessage { Motor = left });
            }
        }

        private void LateUpdate()
        {
            if (ActiveMotor != null && ActiveMotor.Move(transform) && ActiveMotor is SplineMotor spline && spline.ActivateMotorIndex >= 0)
            {
                ActivateMotor(spline.ActivateMotorIndex);
            }
        }
    }
}
