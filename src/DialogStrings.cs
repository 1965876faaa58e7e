/// <summary>
/// The tutorial's lines, one dialog per guide step in the order of dialogNo (dialog1 is dialogNo
/// 0); PlayerData.Init lists them in allDialogStrings and DialogController shows one line a click.
/// </summary>
public class DialogStrings
{
	// 菜单：教学开始，进入教学战斗
	public static string[] dialog1 = {
		"舰长，欢迎来到舰队！我是您的副官~",
		"敌人的舰队正在逼近，我们先去实战演练一下吧！"
	};

	// 教学战斗开始：移动与拾取
	public static string[] dialog2 = {
		"按住屏幕拖动就可以移动战机，战机会自动开火~",
		"击毁敌机会掉落经验、维修碎片和金币，记得都收集起来哦！"
	};

	// 拾取了第一个炸弹
	public static string[] dialog3 = {
		"舰长拿到炸弹啦！",
		"两根手指同时按住屏幕就能发射炸弹~"
	};

	// 战机被击毁，教学中免费复活
	public static string[] dialog4 = {
		"哎呀，战机被击毁了！",
		"别担心，这次复活是免费的，快点复活按钮吧~"
	};

	// 复活之后：FRM炸弹
	public static string[] dialog5 = {
		"这个敌人太强了，用我们的秘密武器FRM炸弹吧！",
		"它能清除全屏的子弹并重创所有敌人~"
	};

	// 收集了维修碎片和金币，教学战斗结束
	public static string[] dialog6 = {
		"维修碎片可以修复战机的装甲，金币可以购买强力道具~",
		"演练结束，我们回基地吧！"
	};

	// 回到菜单：去仓库
	public static string[] dialog7 = {
		"欢迎回到基地，舰长！",
		"战机升级后会获得天赋点，我们去仓库看看吧~"
	};

	// 仓库：点第二个柜子
	public static string[] dialog8 = {
		"这里是仓库，每个柜子里都是一架战机的天赋。",
		"点开光翼的柜子看看吧~"
	};

	// 天赋界面：加点并保存
	public static string[] dialog9 = {
		"战机每升一级获得一个天赋点，每个天赋最多5级。",
		"点天赋就能加点，前置天赋有点数才可以点哦~",
		"加好了记得保存！"
	};

	// 回到菜单：去开始战斗
	public static string[] dialog10 = {
		"天赋配好了，战机变强了呢！",
		"我们去打一场真正的战斗吧，点开始~"
	};

	// 准备界面：免费道具
	public static string[] dialog11 = {
		"出战前可以在这里选择战机和购买道具。",
		"这次的道具就免费送给舰长啦~"
	};

	// 战斗结算
	public static string[] dialog12 = {
		"战斗结束！这里是您的得分和收获。",
		"分数会上传到排行榜，战机也会获得经验~"
	};

	// 回到菜单：排行榜和战绩
	public static string[] dialog13 = {
		"舰长做得很好！送您1000金币~",
		"在排行榜和战绩分析里可以看到您的成绩哦！"
	};
}
