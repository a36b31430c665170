/*
 * Drives a top-down minimap camera that renders into textures shown in UI images. LateUpdate keeps
 * the camera centred on the player in small mode and places and turns the location arrow to match
 * the player. SetSmall and SetLarge switch render texture, orthographic size, arrow scale, image
 * size and culling mask, and the large view also moves the camera to a fixed point. Below HIGH
 * quality the camera draws only the MiniMap layer. At HIGH, the small view restores the mask saved
 * in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class MiniMapController : MonoBehaviour
{

    #region Variables
    [SerializeField]
    private Camera _camera;

    [SerializeField]
    private RawImage _largeMap;

    [SerializeField]
    private RenderTexture _smallRenderTexture;

    [SerializeField]
    private RenderTexture _largeRenderTexture;

    [SerializeField]
    private Transform _cameraTransform;

    [SerializeField]
    private Transform _locationArrow;

    [SerializeField]
    private RawImage _map;

    [SerializeField]
    private Button _mapButton;

    [SerializeField] private MeshRenderer _largeMapMesh;

    private Transform _playerTransform;

    private bool _isLarge;

    /// <summary>
    /// The camera's original culling mask, saved so SetSmall can restore it at HIGH quality.
    /// </summary>
    private int _cameraCullingMask;
    #endregion

    #region Getters/Setters
    private bool IsVisible
    {
        get
        {
            return gameObject.activeSelf;
        }
    }
    #endregion

    #region Unity Methods
    private void Start()
    {
        _cameraCullingMask = _camera.cullingMask;
        if (Singleton<Game>.Instance.PlayerData.GraphicsQuality != GraphicsQuality.HIGH)
        {
            // A layer mask holds one bit per layer, so layer index n becomes mask 1 << n and only
            // that layer is drawn.
            _camera.cullingMask = 1 << LayerMask.NameToLayer("MiniMap");
            _largeMapMesh.enabled = true;
        }
    }

    private void LateUpdate()
    {
        // Nothing is tracked until GameController supplies the player transform.
        if (_playerTransform == null)
        {
            return;
        }

        if (!_isLarge)
        {
            // Follows only x and z and keeps the camera's own height. In large mode the camera
            // stays at its fixed position.
            _cameraTransform.position = new Vector3(_playerTransform.position.x, _cameraTransform.position.y, _playerTransform.position.z);
        }

        _locationArrow.position = new Vector3(_playerTransform.position.x, _locationArrow.position.y, _playerTransform.position.z);

        // Tilting 90 degrees on x lays the arrow flat, and the player's yaw points it the way the
        // car faces.
        _locationArrow.eulerAngles = new Vector3(90, _playerTransform.eulerAngles.y, 0);
    }
    #endregion

    #region Public Methods
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void SetPlayerTransform(Transform playerTransform)
    {
        _playerTransform = playerTransform;
    }

    public void ShowMapButton()
    {
        _mapButton.gameObject.SetActive(true);
    }

    public void HideMapButton()
    {
        _mapButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Toggles the map for missions: when hidden it shows the large view, and when visible it
    /// shrinks it back and hides it.
    /// </summary>
    public void ShowMapFromMission()
    {
        if (!IsVisible)
        {
            _isLarge = false;
            Show();
            SetLarge();
        }
        else
        {
            _isLarge = true;
            SetSmall();
            Hide();
        }
    }

    public void TouchedOnMap()
    {
        // A visible map button means a mission is running, so touching the map closes it instead
        // of changing its size.
        if (_mapButton.gameObject.activeSelf)
        {
            SetSmall();
            Hide();
            return;
        }

        if (_isLarge)
        {
            SetSmall();
        }
        else
        {
            SetLarge();
        }
    }
    #endregion

    #region Private Methods
    private void SetSmall()
    {
        _largeMap.enabled = false;
        if (Singleton<Game>.Instance.PlayerData.GraphicsQuality == GraphicsQuality.HIGH)
        {
            _camera.cullingMask = _cameraCullingMask;
        }
        else
        {
            _camera.cullingMask = 1 << LayerMask.NameToLayer("MiniMap");
        }
        // Small view: orthographic size 200 on the small texture, arrow scale 20 and a 350 × 350
        // image.
        _camera.orthographicSize = 200;
        _camera.targetTexture = _smallRenderTexture;
        _map.texture = _smallRenderTexture;
        _locationArrow.localScale = Vector3.one * 20;
        _map.rectTransform.sizeDelta = new Vector2(350, 350);
        _isLarge = false;
    }

    private void SetLarge()
    {
        _largeMap.enabled = true;
        _camera.cullingMask = 1 << LayerMask.NameToLayer("MiniMap");
        // Large view: orthographic size 3000, arrow scale 60 and a 750 × 750 image. The camera is
        // placed at x 740, z -300.
        _camera.orthographicSize = 3000;
        _camera.targetTexture = _largeRenderTexture;
        _map.texture = _largeRenderTexture;
        _locationArrow.localScale = Vector3.one * 60;
        _map.rectTransform.sizeDelta = new Vector2(750, 750);
        _camera.transform.position = new Vector3(740, _camera.transform.position.y, -300);
        _isLarge = true;
    }
    #endregion
}
