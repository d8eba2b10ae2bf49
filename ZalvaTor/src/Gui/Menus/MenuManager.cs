/*
 * Keeps a stack of menus in which only the last entry counts as active, and creates and reuses
 * menu instances from prefabs. Awake indexes the database prefabs by their runtime type, and Start
 * opens the starting menu. ActivateMenu(Type) reuses a registered instance of that type, or
 * instantiates the prefab, which registers the new instance, before pushing it. Deactivation pops
 * the top menu and reveals the one below it if that one was hidden. The instance dictionary
 * forgets a menu after deactivation unless its KeepAlive is set, and it also forgets a menu once
 * that menu is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZalvaTor.Core;
using ZalvaTor.Gui.Menus;
using ZalvaTor.Gui.Menus.Transitions;
using AeDebug = Patches.Tools.Debug;

namespace ZalvaTor.Gui.Menus
{
    public class MenuManager : Manager<MenuManager>
    {
        [Header("Components")] public MenuDatabase MenuDatabase;
        public Menu StartingMenu;
        public Menu PauseMenu;
        public List<Menu> MenuPrefabs = new List<Menu>();

        [Header("Settings")]
        public bool UseHardwareButtons = true;
        public static bool UseHardwareBackButton = true;

        /// <summary>
        /// Activation and deactivation events receive the affected menu; the pending event runs
        /// before any stack change.
        /// </summary>
        public delegate void MenuEventHandler( Menu menu );
        public event MenuEventHandler OnMenuActivated;
        public event MenuEventHandler OnMenuDeactivated;
        public event MenuEventHandler OnMenuActivationPending;

        public Transform MenuTransform { get; protected set; }

        public List<Menu> MenuStack
        {
            get { return menuStack; }
        }

        public Menu ActiveMenu
        {
            // The top of the stack is the last list element; null when the stack is empty.
            get { return menuStack.Count > 0 ? menuStack[menuStack.Count - 1] : null; }
        }

        private readonly List<Menu> menuStack = new List<Menu>();
        /// <summary>
        /// Both dictionaries are keyed by exact runtime type, so there is at most one prefab and
        /// one registered instance per menu type.
        /// </summary>
        private readonly Dictionary<Type, Menu> menuPrefabs = new Dictionary<Type, Menu>();
        private readonly Dictionary<Type, Menu> menuInstances = new Dictionary<Type, Menu>();
        private GuiManager guiManager;

        protected override void AwakeManager()
        {
            guiManager = GuiManager.Instance;
            MenuTransform = VerifyTransformChild(CoreTransforms.UI, "Menu");

            // Vector3 is a struct, so the position is copied, changed and assigned back; only z is
            // altered, while x and y are kept.
            var localPosition = MenuTransform.localPosition;
            localPosition.z = 5.0f;
            MenuTransform.localPosition = localPosition;

            LoadMenus();
        }

        protected override void StartManager()
        {
            // Only the type is used, so a registered instance of that type or a new copy of its
            // database prefab is shown, not necessarily the referenced object itself.
            if (StartingMenu != null)
            {
                ActivateMenu(StartingMenu.GetType());
            }
        }

        public override bool IsPersistentManager()
        {
            return false;
        }

        /// <summary>
        /// Activates the specified <see cref="Menu"/>.
        /// </summary>
        /// <typeparam name="T">Type of menu to activate.</typeparam>
        /// <returns><see cref="Menu"/> that was opened.</returns>
        public T ActivateMenu<T>() where T : Menu
        {
            // Yields null if no menu could be shown or the menu is not a T.
            return ActivateMenu( typeof( T ) ) as T;
        }

        public Menu ActivateMenu( Type type )
        {
            Menu menu;
            // An already registered instance of the type is reused instead of instantiating a
            // second one.
            if (TryGetMenu( type, out menu ))
            {
                ActivateMenu( menu );
                return menu;
            }

            Menu menuPrefab;
            if (!TryGetMenuPrefab( type, out menuPrefab ))
            {
                AeDebug.LogWarningFormat("Unable to show menu {0} because its prefab could not be found.", type.Name);
                return null;
            }

            // InstantiateMenu registers the new instance, so the next call for this type takes the
            // branch above.
            menu = InstantiateMenu( menuPrefab );
            ActivateMenu( menu );
            return menu;
        }

        public virtual void ActivateMenu( Menu menu )
        {
            if (menu == null)
            {
                Debug.LogWarning( "Unable to activate menu because it is null." );
                return;
            }

            // Reactivating the top menu is a no-op and fires no events.
            if( menu == ActiveMenu )
            {
                return;
            }

            if( OnMenuActivationPending != null )
            {
                OnMenuActivationPending( menu );
            }

            if( menu.ClearMenuStack )
            {
                EraseStack();
            }

            // The pending handler may have changed the stack, for example by activating this menu
            // itself, so the top is checked again.
            if( menu == ActiveMenu )
            {
                return;
            }

            var menuGameObject = menu.gameObject;
            // Instances are created inactive, so the first activation switches them on here.
            if (!menuGameObject.activeSelf)
            {
                menuGameObject.SetActive( true );
            }

            var oldMenu = ActiveMenu;
            // The menu is pushed before its transition starts and before OnStackedInternal, so
            // ActiveMenu already returns it during those calls.
            MenuStack.Add( menu );

            var transitionHandler = menu.TransitionHandler;
            transitionHandler.StartTransition( true, false );
            menu.OnStackedInternal();

            // The covered menu stays on the stack; it only runs the closing transition, with the
            // same (false, true) arguments that DeactivateMenu uses for the menu it removes.
            if( oldMenu != null && menu.HidePreviousMenu )
            {
                var oldMenuTransitionHandler = oldMenu.TransitionHandler;
                oldMenuTransitionHandler.StartTransition( false, true );
            }

            FireOnChangedEvent( menu );
        }

        /// <summary>
        /// Activates the specified pause <see cref="Menu"/>.
        /// </summary>
        /// <returns><see cref="Menu"/> that was opened.</returns>
        public Menu ActivatePauseMenu()
        {
            return ActivateMenu( PauseMenu.GetType() );
        }

        /// <summary>
        /// De-activates the active <see cref="Menu"/>
        /// </summary>
        /// <returns><see cref="Menu"/> that was de-activated.</returns>
        public Menu DeactivateMenu()
        {
            // With nothing to pop, the pause menu is opened instead and null is returned.
            if( menuStack.Count == 0 )
            {
                ActivatePauseMenu();
                return null;
            }

            var currentMenu = ActiveMenu;

            // The menu is popped first, so OnUnstackedInternal and the deactivation handlers see
            // the menu below it as ActiveMenu.
            MenuStack.RemoveAt( MenuStack.Count - 1 );
            currentMenu.OnUnstackedInternal();

            OnMenuDeactivatedInternal( currentMenu );

            // The menu below is re-shown only if the removed menu had hidden it, and
            // OnMenuActivated then reports that menu.
            if( ActiveMenu != null && currentMenu.HidePreviousMenu )
            {
                var previousMenuTransitionHandler = ActiveMenu.TransitionHandler;
                previousMenuTransitionHandler.StartTransition( true, false );

                if( OnMenuActivated != null )
                {
                    OnMenuActivated( ActiveMenu );
                }
            }

            var transitionHandler = currentMenu.TransitionHandler;
            transitionHandler.StartTransition( false, true );

            return currentMenu;
        }

        /// <summary>
        /// Instantiates a <see cref="Menu"/> from a menu prefab.
        /// </summary>
        /// <param name="menuPrefab"><see cref="Menu"/> prefab to instantiate</param>
        /// <returns>instantiated <see cref="Menu"/></returns>
        public Menu InstantiateMenu( Menu menuPrefab )
        {
            if (menuPrefab == null)
            {
                return null;
            }

            // The copy is detached from any instance map until the registration below.
            var menu = (Menu)Instantiate( menuPrefab );
            var rectTransform = menu.GetComponent<RectTransform>();
            // UI menus with a RectTransform go under the UiRoot menu root with local layout kept
            // (worldPositionStays false); other menus are parented to MenuTransform and take its
            // world position and rotation.
            if (rectTransform != null)
            {
                UiRoot uiRoot = guiManager.UiRoot;
                var parentRectTransform = uiRoot.MenuRoot;
                rectTransform.SetParent( parentRectTransform, false );
            }
            else
            {
                Transform instancedTransform = menu.transform;
                instancedTransform.parent = MenuTransform;
                instancedTransform.position = MenuTransform.position;
                instancedTransform.rotation = MenuTransform.rotation;
            }

            menu.gameObject.SetActive( false );

            menu.OnDestroyed += OnMenuDestroyed;
            // A later instance of the same type replaces the earlier registration.
            menuInstances[menu.GetType()] = menu;
            return menu;
        }

        public void EraseStack()
        {
            // The top menu goes through DeactivateMenu so it gets the deactivation event and its
            // closing transition; the menus below only get OnUnstackedInternal and no transition.
            // An empty stack has nothing to close.
            if( menuStack.Count > 0 )
                DeactivateMenu();

            foreach( var menu in menuStack)
            {
                menu.OnUnstackedInternal();
            }

            menuStack.Clear();
        }

        private void LoadMenus()
        {
            // Without a database no prefabs are indexed, so ActivateMenu(Type) can only show
            // already registered instances and logs a warning otherwise.
            if (MenuDatabase == null)
            {
                return;
            }

            var menuPrefabList = MenuDatabase.Menus;
            int length = menuPrefabList.Count;

            for (int i = 0; i < length; ++i)
            {
                var prefab = menuPrefabList[i];
                // Entries sharing a runtime type overwrite one another, so the last one in the
                // list wins.
                menuPrefabs[prefab.GetType()] = prefab;
            }
        }

        public bool TryGetMenuPrefab( Type menuType, out Menu menu )
        {
            return menuPrefabs.TryGetValue( menuType, out menu );
        }

        public Menu GetMenuPrefab( Type menuType )
        {
            Menu menu;
            return TryGetMenuPrefab( menuType, out menu ) ? menu : null;
        }

        public T GetMenuPrefab<T>() where T : Menu
        {
            var menuType = typeof( T );
            return GetMenuPrefab( menuType ) as T;
        }

        public bool TryGetMenu<T>( out T menu ) where T : Menu
        {
            Menu m;
            // Lookup uses typeof(T) as the key, so asking for a base menu class does not find a
            // registered subclass instance, because instances are stored under their own runtime
            // type.
            if( !menuInstances.TryGetValue( typeof( T ), out m ) )
            {
                menu = null;
                return false;
            }

            // The result is true only if the stored menu is actually a T.
            menu = m as T;
            return menu != null;
        }

        public bool TryGetMenu( Type menuType, out Menu menu )
        {
            return menuInstances.TryGetValue( menuType, out menu );
        }

        public Menu GetMenu( Type menuType )
        {
            Menu menu;
            return TryGetMenu( menuType, out menu ) ? menu : null;
        }

        public T GetMenu<T>() where T : Menu
        {
            Menu menu;
            if( !TryGetMenu( typeof(T), out menu ) )
            {
                return null;
            }

            return menu as T;
        }

        /// <summary>
        /// Fired after a menu has been pushed and its transitions started.
        /// </summary>
        protected virtual void FireOnChangedEvent( Menu menu )
        {
            if( OnMenuActivated != null )
            {
                OnMenuActivated( menu );
            }
        }

        protected virtual void OnMenuDeactivatedInternal( Menu menu )
        {
            // Handler exceptions are logged rather than rethrown so that the instance bookkeeping
            // below still runs and DeactivateMenu can finish.
            try
            {
                if( OnMenuDeactivated != null )
                {
                    OnMenuDeactivated( menu );
                }
            }
            catch( Exception e )
            {
                Debug.LogException( e );
            }

            // A KeepAlive menu stays registered and is reused on its next activation; otherwise
            // the next activation of its type instantiates a fresh copy from the prefab.
            if( menu.KeepAlive )
            {
                return;
            }

            menuInstances.Remove( menu.GetType() );
        }

        private void OnMenuDestroyed( Menu menu )
        {
            // A destroyed old instance must not unregister a newer one of its type.
            if( menuInstances.ContainsKey( menu.GetType() ) && menuInstances[menu.GetType()] == menu )
                menuInstances.Remove( menu.GetType() );
        }
    }
}
