/*
 * Tests Unity view helpers on game objects assembled by hand: a text binder with a font sizer, a
 * two-way input field binder, a camera-facing turner driven by ticks, and a builder that clones a
 * view prefab from resources. The binder tests share View, which keeps the root inactive until the
 * binding names are set. They also share small observable models whose NotifyProperty calls push
 * new values. Tests in the Engine collection share engine state, so Dispose releases the held
 * Submit button and resets the player loop.
 */
using System;
using System.Reflection;
using Assets.Scripts.FoundationExtensions;
using Foundation.Databinding;
using Moq;
using Scope.Core;
using Scope.RemoteAR;
using Scope.RemoteAR.UI;
using Scope.RemoteAR.UI.Annotation;
using TMPro;
using UnityEngine;
using Xunit;

namespace Scope.Tests
{
    /// <summary>The hosted view helpers on objects built as the scene would hold them.</summary>
    [Collection("Engine")]
    public class ViewHelpersTests : IDisposable
    {
        public void Dispose()
        {
            // Only the input field test holds Submit; leaving it held would leak into later tests.
            Input.heldButtons.Remove("Submit");
            PlayerLoop.Reset();
        }

        class LabelModel : ObservableObject
        {
            public string Title = "Pump";
            public Color Tint = Color.red;
        }

        class FormModel : ObservableObject
        {
            public string Name = "a";
            public bool Editable = true;
            public int Saves;
            public void Save() => Saves++;
        }

        /// <summary>An inactive view root with a binding context, activated once its children are filled in.</summary>
        static (GameObject root, GameObject child) View()
        {
            var root = new GameObject("view");
            // Inactive, so the components added to the child are not woken until the test has set
            // their binding names and activates the root.
            root.SetActive(false);
            root.AddComponent<BindingContext>();
            var child = new GameObject("child");
            child.transform.SetParent(root.transform);
            return (root, child);
        }

        [Fact]
        public void TextMeshProBinderFollowsItsViewModelAndTheSizerItsLength()
        {
            var (root, child) = View();
            var text = child.AddComponent<TextMeshPro>();
            var sizer = child.AddComponent<TextLengthFontSizer>();
            // Font size is 40 at length 0 and falls to 20 at length 20; the curve is set through
            // reflection into the sizer's private curve field.
            var curve = new AnimationCurve(new Keyframe(0, 40), new Keyframe(20, 20));
            typeof(TextLengthFontSizer).GetField("curve", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(sizer, curve);
            var binder = child.AddComponent<TextMeshProBinder>();
            binder.LabelBinding.MemberName = "Title";
            binder.ColorBinding.MemberName = "Tint";
            root.SetActive(true);
            var model = new LabelModel();

            root.GetComponent<BindingContext>().DataInstance = model;
            var first = (text.text, text.color, text.fontSize);
            model.NotifyProperty("Title", "Centrifugal pump body");
            model.NotifyProperty("Tint", "not a colour");

            // The first title has 4 characters, hence curve.Evaluate(4). The new one has 21, past
            // the last key, where the curve holds at 20. The string sent for Tint leaves the
            // colour red.
            Assert.Equal(("Pump", Color.red, curve.Evaluate(4)), first);
            Assert.Equal(("Centrifugal pump body", Color.red, 20f), (text.text, text.color, text.fontSize));
        }

        [Fact]
        public void TMPInputFieldBinderTwoWay()
        {
            var (root, child) = View();
            var binder = child.AddComponent<TMPInputFieldBinder>();
            binder.TextBinding.MemberName = "Name";
            binder.EnabledBinding.MemberName = "Editable";
            binder.SubmitBinding.MemberName = "Save";
            // The test relies on the binder having added this field to the object.
            var field = child.GetComponent<TMPTouchScreenAwareInputField>();
            root.SetActive(true);
            var model = new FormModel();
            root.GetComponent<BindingContext>().DataInstance = model;
            var shown = field.text;

            model.NotifyProperty("Editable", false);
            var lockedOut = field.interactable;
            model.NotifyProperty("Editable", true);
            field.text = "pump\t";
            PlayerLoop.Step();
            PlayerLoop.Step();
            Input.heldButtons.Add("Submit");
            field.ActivateInputField();
            field.DeactivateInputField();

            // The field first shows the model's name, and turning Editable off makes it
            // non-interactable. The trailing tab is dropped before the text reaches the model.
            // With Submit held, one activate and deactivate cycle calls Save once.
            Assert.Equal(("a", false), (shown, lockedOut));
            Assert.Equal(("pump", "pump", 1), (field.text, model.Name, model.Saves));
        }

        [Fact]
        public void LookAtCameraTurnsAboutItsUpAxisOnEachTick()
        {
            var camera = new GameObject("camera").AddComponent<Camera>();
            camera.transform.position = new Vector3(10, 5, 0);
            var arrow = new GameObject("arrow").AddComponent<LookAtCamera>();
            arrow.transform.localRotation = Quaternion.Euler(20, 0, 0);
            var ticks = new ServicesTests.Ticks();
            arrow.Setup(Mock.Of<IActiveCameraProvider>(p => p.ActiveCamera == camera), ticks);

            ticks.Run(1);
            var facing = arrow.transform.localRotation;
            // After CleanUp, moving the camera and running another tick must leave the rotation
            // unchanged.
            arrow.CleanUp();
            camera.transform.position = new Vector3(-10, 0, 0);
            ticks.Run(1);

            // One tick turns the arrow toward the camera at (10, 5, 0) about its up axis only,
            // keeping the 20° tilt; a 90° turn points it along +x. The absolute dot product is
            // compared because q and -q are the same rotation.
            Assert.True(Mathf.Abs(Quaternion.Dot(Quaternion.Euler(20, 90, 0), facing)) > 0.999999f);
            Assert.Equal(facing, arrow.transform.localRotation);
        }

        [Fact]
        public void GenericViewBuilderInstantiatesThePrefabNamedAfterTheView()
        {
            var prefab = new GameObject("LineAnnotationView");
            Resources.Register("UI/Prefabs/LineAnnotationView", prefab);
            prefab.AddComponent<LineAnnotationView>();
            prefab.transform.localPosition = new Vector3(0, 1, 0);
            var parent = new GameObject("annotations").transform;
            parent.position = new Vector3(5, 0, 0);

            var view = new GenericViewBuilder<LineAnnotationView>().Build(parent, true);

            Assert.IsType<LineAnnotationView>(view);
            // The prefab's local offset of (0, 1, 0) under a parent at (5, 0, 0) puts the clone at
            // (5, 1, 0).
            Assert.Equal((parent, new Vector3(5, 1, 0)), (view.Transform.parent, view.Transform.position));
            Assert.NotSame(prefab, ((LineAnnotationView)view).gameObject);
            // No prefab is registered for CursorAnnotationView, and the exception message must
            // name that view.
            Assert.Contains("CursorAnnotationView",
                Assert.Throws<NullReferenceException>(() => new GenericViewBuilder<CursorAnnotationView>().Build(null, false)).Message);
        }
    }
}
