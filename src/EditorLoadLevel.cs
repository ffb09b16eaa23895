/*
 * Rebuilds the load dialog's grid each time it is enabled: old buttons are removed, every .txt
 * file in the levels folder becomes one button named and labelled with its number in numeric
 * order, and the level being edited is highlighted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EditorLoadLevel : MonoBehaviour
{
    public GameObject Buttons;

    void OnEnable()
    {
        var Trans = Buttons.GetComponentsInChildren<Transform>();
        foreach (var item in Trans)
        {
            // GetComponentsInChildren includes the container's own Transform, so it is skipped by
            // name; Unity destroys the rest at the end of the frame, after the new buttons exist.
            if (item.name != "Buttons") Destroy(item.gameObject);
        }

        var _path = Path.Combine(Main.main.MainConfig.SaveFolder, "levels/");
        if (!Directory.Exists(_path))
        {
            Directory.CreateDirectory(_path);
        }

        Debug.Log(_path);
        var _DirInfo = new DirectoryInfo(_path);
        var _Files = new List<FileInfo>();
        _Files.AddRange(_DirInfo.GetFiles("*.txt"));
        // Sorting by the parsed number puts 10 after 9 rather than after 1; a file name that is
        // not an integer makes int.Parse throw.
        _Files.Sort((i1, i2) => int.Parse(Path.GetFileNameWithoutExtension(i1.Name)).CompareTo(int.Parse(Path.GetFileNameWithoutExtension(i2.Name))));

        var _posX = -430;
        var _posY = 210;
        foreach (var item in _Files)
        {
            var _button = (GameObject)Instantiate(Resources.Load("Prefabs/prefab_LoadLevelButton"));
            _button.transform.SetParent(Buttons.transform);
            _button.transform.localPosition = new Vector3(_posX, _posY, 0f);
            _button.transform.localScale = Vector3.one * 0.8f;
            _button.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
            _button.GetComponentInChildren<TextMeshProUGUI>().color = new Color(_button.GetComponentInChildren<TextMeshProUGUI>().color.r, _button.GetComponentInChildren<TextMeshProUGUI>().color.g, _button.GetComponentInChildren<TextMeshProUGUI>().color.b, 1f);

            var _level = Path.GetFileNameWithoutExtension(item.Name);
            if (LevelEditor.instance.ActiveLevel.ToString() == _level) _button.GetComponent<Image>().color = new Color(1f, 1.2378641f, 0f, 1f);

            _button.name = _level;
            _button.GetComponentInChildren<TextMeshProUGUI>().text = _level;

            _posX += 52;
            // With a 52-unit step from -430 a row holds 17 buttons: the 17th sits at x = 402, and
            // the next x of 454 passes 435 and wraps to a row 52 lower.
            if (_posX > 435)
            {
                _posX = -430;
                _posY -= 52;
            }
        }
    }
}
