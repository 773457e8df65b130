/* Stand-in for the two Win32 profile functions of kernel32 that ePOP.IniFile calls, for Mono's
 * dllmap (FICHSUP-PSY.exe.config maps "kernel32" to libkernel32profile.so): INI files made of
 * [section] lines and key=value lines; section and key names compare without case, as on
 * Windows. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define LIGNE 4096

/* Copies the line without its ending and outer blanks into out (which may be the line). */
static void rogner(const char *ligne, char *out)
{
	size_t n;
	while (*ligne == ' ' || *ligne == '\t')
		ligne++;
	n = strlen(ligne);
	if (n >= LIGNE)
		n = LIGNE - 1;
	memmove(out, ligne, n);
	out[n] = '\0';
	while (n > 0 && strchr(" \t\r\n", out[n - 1]))
		out[--n] = '\0';
}

/* The section named by a "[name]" line, copied into section; 0 for other lines. */
static int est_section(const char *t, char *section)
{
	const char *ferme = strchr(t, ']');
	if (t[0] != '[' || !ferme)
		return 0;
	snprintf(section, LIGNE, "%.*s", (int)(ferme - t - 1), t + 1);
	return 1;
}

/* For a "key=value" line whose key is cle, copies the value into valeur and returns 1. */
static int est_cle(const char *t, const char *cle, char *valeur)
{
	const char *egal = strchr(t, '=');
	char nom[LIGNE];
	if (t[0] == ';' || !egal)
		return 0;
	rogner(t, nom);
	nom[egal - t] = '\0';
	rogner(nom, nom);
	if (strcasecmp(nom, cle) != 0)
		return 0;
	rogner(egal + 1, valeur);
	return 1;
}

int GetPrivateProfileString(const char *section, const char *cle, const char *defaut, char *retour, int taille, const char *chemin)
{
	char ligne[LIGNE], t[LIGNE], courante[LIGNE] = "", valeur[LIGNE];
	const char *resultat = defaut ? defaut : "";
	FILE *f = fopen(chemin, "r");
	if (taille <= 0)
		return 0;
	while (f && fgets(ligne, LIGNE, f)) {
		rogner(ligne, t);
		if (est_section(t, courante))
			continue;
		if (strcasecmp(courante, section) == 0 && est_cle(t, cle, valeur)) {
			resultat = valeur;
			break;
		}
	}
	snprintf(retour, (size_t)taille, "%s", resultat);
	if (f)
		fclose(f);
	return (int)strlen(retour);
}

/* Sets the key (or removes it when valeur is NULL), adding the section when missing. */
long WritePrivateProfileString(const char *section, const char *cle, const char *valeur, const char *chemin)
{
	char ligne[LIGNE], t[LIGNE], courante[LIGNE] = "", ancienne[LIGNE];
	char **lignes = NULL;
	int n = 0, i, fin_section = -1, fait = 0;
	FILE *f = fopen(chemin, "r");
	while (f && fgets(ligne, LIGNE, f)) {
		lignes = realloc(lignes, (n + 1) * sizeof *lignes);
		lignes[n++] = strdup(ligne);
	}
	if (f)
		fclose(f);
	f = fopen(chemin, "w");
	if (!f)
		return 0;
	for (i = 0; i < n; i++) {
		rogner(lignes[i], t);
		if (!est_section(t, courante) && strcasecmp(courante, section) == 0) {
			if (!fait && est_cle(t, cle, ancienne)) {
				if (valeur)
					fprintf(f, "%s=%s\n", cle, valeur);
				fait = 1;
				continue;
			}
		}
		fputs(lignes[i], f);
		if (lignes[i][strlen(lignes[i]) - 1] != '\n')
			fputc('\n', f);
		if (strcasecmp(courante, section) == 0)
			fin_section = i;
		if (!fait && valeur && fin_section == i && (i + 1 == n || (rogner(lignes[i + 1], t), est_section(t, ancienne)))) {
			fprintf(f, "%s=%s\n", cle, valeur);
			fait = 1;
		}
	}
	if (!fait && valeur)
		fprintf(f, "[%s]\n%s=%s\n", section, cle, valeur);
	fclose(f);
	for (i = 0; i < n; i++)
		free(lignes[i]);
	free(lignes);
	return 1;
}
