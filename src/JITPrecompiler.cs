/*
 * Makes the runtime JIT-compile the methods of a fixed list of gameplay types when asked, rather
 * than at each method's first call. InGame.Compile hands its type array to Compile(Type[]), which
 * visits each type in turn. For each type, Compile(Type) asks for the method handle's function
 * pointer on every declared method with a body, then repeats the same work for every nested type.
 */
using UnityEngine;
using System;
using System.Reflection;

public static class JITPrecompiler
{
	public static class InGame
	{
		/// <summary>
		/// Order has no effect, since each entry is compiled on its own.
		/// </summary>
		private static Type[] m_CompileTypes = new Type[]
		{
			// ゲームループに直接関わる部分をプリプロセスする.
			// ただし, ランダムにかかってくる部分であるため意味がないかもしれない.
			typeof(Player),
			typeof(Character),
			typeof(StageObject),
			typeof(Monster),
			typeof(LowMonster),
			typeof(MiddleMonster),
			typeof(BossMonster),
			typeof(CharacterStatus),
			typeof(CharacterManager),
			typeof(ControllerBase),
			typeof(AIControllerBase),
			typeof(AIRuntimeController),
			typeof(UserController),
			typeof(UserControllerBase),
			typeof(EnemyAIController),
			typeof(NetworkController),
			typeof(WeaponAttributeBlock),	// なぜか削除されるのでここにしかおけない
			typeof(AttributeBlock),
			typeof(ElementInvalid),			// AttributeBlock生成時に呼ばれている
			typeof(StatusAilmentsBlock),
			typeof(InvalidCounter),
			typeof(StatusDebuffBlock),
			typeof(DamageData),
			typeof(AttackCollision),
			typeof(CachedObject),
			typeof(CachedObjectManager),
			typeof(EffectManager),
			typeof(EffectController),
			typeof(ResourceManager),
			typeof(BulletController),
			typeof(DropItem),
			typeof(StyleTable),
			typeof(ActionSkillTable),
			typeof(AttackTable),
			typeof(MonsterTable),
		};
		
		public static void Compile()
		{
			JITPrecompiler.Compile(m_CompileTypes);
		}
	}
	
	private static void Compile(Type[] compileTypes)
	{
		for (int i = 0, max = compileTypes.Length; i < max; ++i)
		{
			Compile(compileTypes[i]);
		}
	}
	
	private static void Compile(Type compileType)
	{
		// DeclaredOnly leaves out inherited methods, so a base type's methods are compiled only
		// when that type has its own entry, as StageObject does. GetMethods returns no
		// constructors.
		MethodInfo[] methodInfoArray = compileType.GetMethods(
			BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic
			| BindingFlags.Instance | BindingFlags.Static);
		for (int methodIndex = 0, methodMax = methodInfoArray.Length;
			 methodIndex < methodMax; ++methodIndex)
		{
			MethodInfo methodInfo = methodInfoArray[methodIndex];
			// abstract && Generics 対応
			if (methodInfo.IsAbstract || methodInfo.ContainsGenericParameters)
			{
				// An abstract method has no body, and a method with open generic parameters cannot
				// be compiled until its type arguments are known.
				continue;
			}
			// The returned pointer is thrown away. Asking for it is what makes the runtime compile
			// the method.
			methodInfo.MethodHandle.GetFunctionPointer(); // プリコンパイルを促している
		}
		
		// さらに再帰的にNestedTypeを取得して押しておく.
		Type[] nestTypeArray =  compileType.GetNestedTypes(
			BindingFlags.Public | BindingFlags.NonPublic);
		// Each nested type goes through the same method and nested-type pass, so recursion goes as
		// deep as the nesting does.
		for (int nestTypeIndex = 0, nestTypeMax = nestTypeArray.Length;
			 nestTypeIndex < nestTypeMax; ++nestTypeIndex)
		{
			Compile(nestTypeArray[nestTypeIndex]);
		}
		
		return;
	}
}
