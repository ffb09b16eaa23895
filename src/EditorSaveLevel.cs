/*
 * Fills the save dialog with 150 numbered slot buttons each time it is enabled, after removing the
 * old ones. Slots start at 30% alpha, become opaque if a matching N.txt exists in the levels
 * folder, and the level being edited gets the highlight color; ButtonSaveLoad later reads each
 * button's name as the slot number.
 */
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EditorSaveLevel : MonoBehaviour
{
    public GameObject Buttons;

    private void OnEnable()
    {
        var Trans = Buttons.GetComponentsInChildren<Transform>();
        foreach (var item in Trans)
        {
            // The container's own Transform is in this list and is kept by its name.
            if (item.name != "Buttons") Destroy(item.gameObject);
        }

        var _path = Main.main.MainConfig.SaveFolder + "/levels/";
        if (!Directory.Exists(_path))
        {
            Directory.CreateDirectory(_path);
        }

        var _posX = -430;
        var _posY = 210;
        for (var I = 1; I <= 150; I++)
        {
            var _button = (GameObject)Instantiate(Resources.Load("Prefabs/prefab_SaveLevelButton"));
            _button.transform.SetParent(Buttons.transform);
            _button.transform.localPosition = new Vector3(_posX, _posY, 0f);
            _button.transform.localScale = Vector3.one * 0.8f;
            _button.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.3f);
            _button.GetComponentInChildren<TextMeshProUGUI>().color = new Color(_button.GetComponentInChildren<TextMeshProUGUI>().color.r, _button.GetComponentInChildren<TextMeshProUGUI>().color.g, _button.GetComponentInChildren<TextMeshProUGUI>().color.b, 0.3f);

            // _path ends with a slash, so slot 7 checks levels/7.txt under the save folder.
            if (File.Exists(_path + I + ".txt"))
            {
                _button.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
                _button.GetComponentInChildren<TextMeshProUGUI>().color = new Color(_button.GetComponentInChildren<TextMeshProUGUI>().color.r, _button.GetComponentInChildren<TextMeshProUGUI>().color.g, _button.GetComponentInChildren<TextMeshProUGUI>().color.b, 1f);
            }

            // Checked after the file test so the highlight overrides both the faded and the opaque
            // look.
            if (LevelEditor.instance.ActiveLevel == I)
            {
                _button.GetComponent<Image>().color = new Color(1f, 1.2378641f, 0f, 1f);
                _button.GetComponentInChildren<TextMeshProUGUI>().color = new Color(_button.GetComponentInChildren<TextMeshProUGUI>().color.r, _button.GetComponentInChildren<TextMeshProUGUI>().color.g, _button.GetComponentInChildren<TextMeshProUGUI>().color.b, 1f);
            }

            _button.name = I.ToString();
            _button.GetComponentInChildren<TextMeshProUGUI>().text = I.ToString();

            _posX += 52;
            // Rows hold 17 slots, so 150 slots fill eight full rows plus 14 in a ninth at y = 210
            // - 8 * 52 = -206.
            if (_posX > 435)
            {
                _posX = -430;
                _posY -= 52;
            }
        }
    }
}
