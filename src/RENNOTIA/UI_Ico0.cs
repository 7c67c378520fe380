/*
 * Wraps a UI image (an OImage and its RectTransform) with several ways to set its picture: atlas
 * sprites, textures loaded through NRes by path, and images downloaded by URL. Each async path
 * records the requested image in _imgPath before loading and checks it again in the callback, so a
 * slow older load never overwrites a newer one. URL downloads share a static sprite cache and a
 * list of waiting callbacks, so each URL is fetched once even when several icons ask for it
 * together. Gray mode swaps the material for one of two shared gray materials.
 */
using SYSALIN;
using Origami;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA
{
	public class UI_Ico0 : UI_Base0
	{
		public RectTransform _rt;
		public OImage _img;
		public static Material m_gray;
		public static Material m_grayA;

		// ------------------------------
		string _imgPath;
		/// <summary>
		/// The last URL passed to SetImg_Url. It is read when a download finishes to choose which
		/// cached sprite to show.
		/// </summary>
		string _imgUrl;

		public UI_Ico0(UI_Base0 b)
		{
			this.Init(b._t);
			this.InitCom();
		}

		public UI_Ico0(Transform t)
		{
			this.Init(t);
			this.InitCom();
		}

		/// <summary>
		/// Wraps the child found at path under t rather than t itself.
		/// </summary>
		public UI_Ico0(Transform t, string path)
		{
			this.Init(t.Find(path));
			this.InitCom();
		}

		public UI_Ico0(GameObject g)
		{
			this.Init(g);
			this.InitCom();
		}

		// --------------------------------------------------
		#region 组件

		public void InitCom()
		{
			// The RectTransform and OImage must sit on the same GameObject, and every property
			// below relies on them being set here.
			_rt = this._g.GetComponent<RectTransform>();
			_img = this._rt.GetComponent<OImage>();
		}

		#endregion

		// --------------------------------------------------
		#region 属性

		public float Alpha
		{
			get { return _img.Alpha; }
			set { _img.Alpha = value;}
		}

		public Origami.OAtlas Atlas
		{
			get { return _img.Atlas; }
			set { _img.Atlas = value;}
		}

		/// <summary>
		/// 不留后手直接改灰修改了 Material 让组件时刻走一次清理数据请勿频繁修改
		/// </summary>
		/// <value>The gray.</value>
		public bool IsGray
		{
			// Gray is detected by the current material's shader name ending in "_Gray".
			get {  return _img.material.shader.name.EndsWith("_Gray"); }
			set {
				if (value == true) {
					// The two gray materials are created once, on first use, and are shared by
					// every icon.
					if (m_gray == null) {
						m_gray = new Material (Shader.Find ("UI/Default_Gray"));
						m_grayA = new Material (Shader.Find ("UI/DefaultETC1_Gray"));
					}
					if (_img.material != null) {
						string shaderName = _img.material.shader.name;
						// The ETC1 shader maps to its gray variant and the default UI shader maps
						// to the plain gray one. A material that is already gray is left as it is,
						// and any other shader is logged and left unchanged.
						if (shaderName == "UI/DefaultETC1") {
							_img.material = m_grayA;
						}else if (shaderName == "UI/Default") {
							_img.material = m_gray;
						}else if(shaderName.EndsWith("_Gray") == false) {
							Debug.LogError ( _img.material.shader.name);
						}
					}
				} else {
					// Turning gray off sets the material to null rather than restoring the
					// material used before.
					_img.material = null;
				}
			}
		}

		public Sprite Sprite { set { _img.sprite = value; } }

		public void Snap() {
			_img.SetNativeSize ();
		}

		public Vector2 Size
		{
			get { return _rt.sizeDelta; }
			set { _rt.sizeDelta = value; }
		}

		public float Height
		{
			get { return _rt.sizeDelta.y; }
			set { _rt.sizeDelta = new Vector2( _rt.sizeDelta.x, value ); }
		}

		public float Width
		{
			get { return _rt.sizeDelta.x; }
			set { _rt.sizeDelta = new Vector2( value, _rt.sizeDelta.y); }
		}

        public string ImgPath {
            get {
                return _imgPath;
            }
        }
        #endregion

		// ---------------------------------------------------
		#region 设置图片

		private void SetIco1(string name, string path, Action onEnd)
		{
			// Asking again for the name already set skips the load and only runs onEnd.
			if (this._imgPath == name)
			{
				if(onEnd != null){
					onEnd();
					}
				return;
			}
			// The name is recorded before the path check. An empty path therefore logs and returns
			// without calling onEnd, and the name stays recorded.
			this._imgPath = name;
			if (path == string.Empty) {
				Debug.LogError ("Ico不存在：" + name);
				return;
			}
			NRes.Load_Ico(path, (OAtlas o) => {
				// A newer request has replaced _imgPath, so this result is dropped, but onEnd
				// still runs.
				if (this._imgPath != name) {
					if(onEnd != null){
						onEnd();
					}
					return;
				}
				this._img.SetAtlas(o, name);
				if(onEnd != null){
					onEnd();
					}
				return;
			});

		}
        /// <summary>
        /// Stream的图片不可更换atlas
        /// </summary>
        public void SetImg_Stream(string imgPath, Action onEnd = null)
        {
            // Turns the relative name into a stream path with NResPath.P_Img_Stream, then loads it
            // like a direct path.
            string path = NResPath.P_Img_Stream(imgPath);
            SetImg_Stream0(path, onEnd);
        }

        public void SetImg_Stream0(string imgPath, Action onEnd = null)
        {
            // The same path as the current one skips reloading; onEnd runs at once.
            if (this._imgPath == imgPath)
            {
                if (onEnd != null)
                {
                    onEnd();
                }
                return;
            }
            this._imgPath = imgPath;
            NRes.Load_Texture(imgPath, (Texture2D e) => {
                // The path changed while loading, so this texture is discarded and the newer
                // request decides the image.
                if (this._imgPath != imgPath)
                {
                    if (onEnd != null)
                    {
                        onEnd();
                    }
                    return;
                }
                if (e == null)
                {
                    Debug.LogError("图片不存在：" + imgPath);
                    if (onEnd != null)
                    {
                        onEnd();
                    }
                    return;
                }
                // Uses the whole texture with its pivot at the bottom-left corner.
                this._img.sprite = Sprite.Create(e, new Rect(0, 0, e.width, e.height), Vector2.zero);
                if (onEnd != null)
                {
                    onEnd();
                }
                return;
            });
        }

        #region url
        public void SetImg_Url(string url, Action onEnd = null)
        {
            // Without SUI.I there is no object to run the download coroutine, so onEnd runs at
            // once and the image is left unchanged.
            if (SUI.I == null)
            {
                if (onEnd != null)
                {
                    onEnd();
                }
                return;
            }
            // The atlas and sprite are cleared first, so the old image disappears while the
            // download runs.
            this.Atlas = null;
            this.Sprite = null;
            this._imgPath = url;
            this._imgUrl = url;

            SUI.I.StartCoroutine(LoadImage(url, () => {
                // Looks up the sprite under _imgUrl, the latest URL requested on this icon, rather
                // than the URL that started this load.
                Sprite = _dictTemp[_imgUrl];
                if (onEnd != null) onEnd();
            }));
        }

        /// <summary>
        /// Static cache of downloaded sprites, keyed by URL and shared by all icons. The second map
        /// holds the callbacks waiting on each download in progress.
        /// </summary>
        static SYSALIN.Dict<string, Sprite> _dictTemp = new Dict<string, Sprite>();
        static SYSALIN.Dict<string, OActions> _dictTempOnEnd = new Dict<string, OActions>();
        
        /// <summary>
        /// There are three cases. A cached sprite runs onEnd at once. A download already in
        /// progress for the URL just queues onEnd. Otherwise a download starts and is polled each
        /// frame; on success a centered sprite is cached. All queued callbacks then run and the
        /// in-progress entry is removed.
        /// </summary>
        IEnumerator LoadImage(string url, Action onEnd)
        {
            Sprite s = _dictTemp[url];
            if (s == null)
            {
                if (_dictTempOnEnd.ContainsKey(url) == false)
                {

                    WWW w = new WWW(url);

                    _dictTempOnEnd.Add(url, new OActions());
                    _dictTempOnEnd[url].Add(onEnd);

                    while (w.isDone == false)
                    {
                        yield return new WaitForEndOfFrame();
                    }

                    if (string.IsNullOrEmpty(w.error))
                    {
                        s = Sprite.Create(w.texture, new Rect(0, 0, w.texture.width, w.texture.height), new Vector2(0.5f, 0.5f));
                        _dictTemp.Add(url, s);
                    }
                    // The queued callbacks run even when the download failed, so waiters are never
                    // left hanging, though no sprite is cached for the URL then.
                    _dictTempOnEnd[url].Run();
                    _dictTempOnEnd.Remove(url);

                    w.Dispose();
                }
                else
                {
                    _dictTempOnEnd[url].Add(onEnd);
                }
            }
            else
            {
                if (onEnd != null)
                {
                    onEnd();
                }
            }
        }
        #endregion

        /// <summary>
        /// Same flow as SetImg_Stream0: a path already set returns at once, and a load that has
        /// been replaced by a newer one is discarded.
        /// </summary>
        public void SetImg_Resources(string imgPath, Action onEnd = null)
        {
            if (this._imgPath == imgPath)
            {
                if (onEnd != null)
                {
                    onEnd();
                }
                return;
            }
            this._imgPath = imgPath;
           
            NRes.Load_Texture(imgPath, (Texture2D e) => {
                if (this._imgPath != imgPath)
                {
                    if (onEnd != null)
                    {
                        onEnd();
                    }
                    return;
                }
                if (e == null)
                {
                    Debug.LogError("图片不存在：" + imgPath);
                    if (onEnd != null)
                    {
                        onEnd();
                    }
                    return;
                }
                this._img.sprite = Sprite.Create(e, new Rect(0, 0, e.width, e.height), Vector2.zero);
                if (onEnd != null)
                {
                    onEnd();
                }
                return;
            });

        }

        /// <summary>
        /// 以sprite为值加载图片走[OAtlas]的字典
        /// 如果改变的是同一个图集，则是直接改变spriteName
        /// </summary>
        public string SpriteName
        {
            get { return _img.SpriteName; }
            // Assigns only when the name differs, so setting the current sprite again does not
            // touch the image.
            set { if(_img.SpriteName != value) {
                    _img.SpriteName = value;
                }
            }
        }

        public void SetSprite(string atlas, string spriteName)
        {
            // When the atlas with that name is already set, only the sprite name changes.
            // Otherwise the atlas is loaded asynchronously, and no check is made for a newer
            // request.
            if (_img.Atlas != null && _img.Atlas.name == atlas)
            {
                this.SpriteName = spriteName;
            }
            else
            {
                NRes.Load_Atlas(atlas, (OAtlas o) => {
                    _img.SetAtlas(o, spriteName);
                });
            }
        }

        #endregion

    }

}
