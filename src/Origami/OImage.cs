/*
 * An image that takes its sprite from an OAtlas by name, and the atlas that creates and caches one
 * sprite per listed name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Origami
{
    /// <summary>
    /// 支持图集的图片
    /// </summary>
    public class OImage : Image
    {
        OAtlas _atlas;
        string _spriteName;

        public float Alpha
        {
            get { return color.a; }
            set
            {
                // Color is a struct, so it is copied, changed and then assigned back.
                var c = color;
                c.a = value;
                color = c;
            }
        }

        public OAtlas Atlas
        {
            get { return _atlas; }
            // Setting only the atlas keeps the current sprite; SetAtlas also reloads the sprite by
            // name.
            set { _atlas = value; }
        }

        public string SpriteName
        {
            get { return _spriteName; }
            set
            {
                _spriteName = value;
                // Without an atlas the image shows no sprite.
                sprite = _atlas == null ? null : _atlas.GetSprite(value);
            }
        }

        public void SetAtlas(OAtlas atlas, string spriteName)
        {
            _atlas = atlas;
            SpriteName = spriteName;
        }
    }

    /// <summary>
    /// 图集：同尺寸的图片，按名称取
    /// </summary>
    public class OAtlas : MonoBehaviour
    {
        public List<string> _names = new List<string>();
        public Vector2 _size = new Vector2(64, 64);
        Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();

        public Sprite GetSprite(string spriteName)
        {
            Sprite s;
            // Sprites are created on first request with a null texture, the shared _size and a
            // centred pivot; unknown names log an error on every request and are not cached.
            if (_sprites.TryGetValue(spriteName, out s))
                return s;
            if (!_names.Contains(spriteName))
            {
                Debug.LogError(string.Format("图集{0}中没有：{1}", name, spriteName));
                return null;
            }
            s = Sprite.Create(null, new Rect(0, 0, _size.x, _size.y), new Vector2(0.5f, 0.5f));
            s.name = spriteName;
            _sprites.Add(spriteName, s);
            return s;
        }
    }

    public interface IUIMeshAlpha
    {
        bool IsUseMeshAlpha { get; set; }
        float MeshAlpha { get; set; }
    }
}
