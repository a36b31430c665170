// Stand-in for Unity's UI package (UnityEngine.UI): graphics keep their values; Button and Toggle take the host's clicks.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        // As Unity requires: a graphic's object has a RectTransform (given here on first use if the host didn't).
        public RectTransform rectTransform { get { return transform as RectTransform ?? gameObject.AddComponent<RectTransform>(); } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        private float _fillAmount = 1;
        public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public abstract class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        private Image _image;
        // The target graphic; unset, it is the Image on the same object.
        public Image image { get { return _image ? _image : (_image = GetComponent<Image>()); } set { _image = value; } }
        protected bool CanClick { get { return isActiveAndEnabled && interactable; } }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();

        // Host hook: a tap. Runs onClick only while active, enabled and interactable; returns whether it ran.
        public bool Click()
        {
            if (!CanClick) return false;
            onClick.Invoke();
            return true;
        }
    }

    public class Toggle : Selectable
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        private bool _isOn;
        public bool isOn
        {
            get { return _isOn; }
            set { if (_isOn == value) return; _isOn = value; onValueChanged.Invoke(value); }
        }

        // Host hook: a tap. Flips isOn only while active, enabled and interactable; returns whether it did.
        public bool Click()
        {
            if (!CanClick) return false;
            isOn = !isOn;
            return true;
        }
    }

    public class Slider : Selectable
    {
        public float minValue = 0, maxValue = 1;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        private float _value;
        public float value
        {
            get { return _value; }
            set { value = Mathf.Clamp(value, minValue, maxValue); if (_value == value) return; _value = value; onValueChanged.Invoke(value); }
        }
    }
}
