public enum Music
{
	Oceanis,
	Abandoned,
	Proximus,
	Warp,
	Taranis,
	Space1,
	Space2,
	Titania,
	Ori,
	Kerberos,
	Jojura
}
